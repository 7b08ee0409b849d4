using System;

public class HyperTan : ActivationFunction
{
    float a = 1;
    public HyperTan()
    {
    }
    public void setA(float a)
    {
        this.a = a;
    }
    /// <summary>
    /// tanh(a·x / 2), in -1 to 1. When Exp overflows, the sign of x picks the limit instead of
    /// dividing infinities.
    /// </summary>
    public float CalcF(float x)
    {
        float res = (float)Math.Exp(-a * x);
        if (float.IsInfinity(res))
        {
            if (x > 0)
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }
        else
        {
            return (1.0f - res) / (1.0f + res);
        }
    }
    public float Calc(float x)
    {
        // Powers of 110 replace e, so for the same a this saturates faster than CalcF. When the
        // power overflows, the limit -1 is returned instead of dividing infinities.
        double res = Math.Pow(110, -a * x);
        if (float.IsInfinity((float)res))
        {
            return -1;
        }
        return (float)(1.0f - res) / (1.0f + (float)res);
    }
}
