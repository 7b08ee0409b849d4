/// <summary>
/// Activation giving 0 for negative input and 1 otherwise, so 0 maps to 1.
/// </summary>
public class Step : ActivationFunction
{
    public Step()
    {
    }
    public float Calc(float x)
    {
        if(x < 0)
        {
            return 0.0f;
        } 
        else
        {
            return 1.0f;
        }
    }
}
