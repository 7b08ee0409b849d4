/// <summary>
/// Holds one input value and no weights; calc sets the output to the activation function applied to
/// that value, and toString reports both.
/// </summary>
public class PassiveNeuron
{


    private float input;
    private float output;
    ActivationFunction activationFunction;

    public PassiveNeuron(ActivationFunction f)
    {
        this.activationFunction = f;
        this.input = 0.0f;
        this.output = 0.0f;
    }

    public void setInput(float input)
    {
        this.input = input;


    }

    public float getOutput()
    {
        return output;
    }


    public void calc()
    {
        this.output = activationFunction.Calc(input);
    }

    public string toString()
    {
        return "I/W:= ( "+input+" ) out:= "+output;
    }


}
