/// <summary>
/// A plain weighted layer; NeuralNet uses it for hidden and output layers.
/// </summary>
public class HOLayer : NeuralLayer
{
    public HOLayer(int numberOfNeurons, ActivationFunction aF, int numberOfInputs)
            : base(numberOfNeurons, aF, numberOfInputs)
    {

    }
}
