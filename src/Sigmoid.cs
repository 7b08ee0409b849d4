/*
 * Logistic activation of x + 1, so input 0 gives about 0.73 when a is 1.
 */
using UnityEngine;
public class Sigmoid : ActivationFunction
{
    float a = 1.0f;
    public Sigmoid()
    {
    }
    public void setA(float a)
    {
        this.a = a;
    }
    public float Calc(float x)
    {
        x = x + 1;
        return 1.0f / (1.0f + Mathf.Exp(-a * x));
    }
}
