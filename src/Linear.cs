/// <summary>
/// Activation returning a times its input, with a at 1 unless setA changes it.
/// </summary>
public class Linear : ActivationFunction
{
    float a = 1.0f;
    public Linear()
    {
    }
    public void setA(float a)
    {
        this.a = a;
    }
    public float Calc(float x)
    {
        return a * x;
    }
}
