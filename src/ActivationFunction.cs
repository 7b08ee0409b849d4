/// <summary>
/// An activation function of the neural network's neurons.
/// </summary>
public interface ActivationFunction
{
    float Calc(float x);
}
