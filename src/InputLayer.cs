/*
 * An input layer that passes each raw input value through its own weightless PassiveNeuron, one
 * value per neuron, leaving the base class's weighted neurons list unused.
 */
using System.Collections.Generic;
using System;

public class InputLayer : NeuralLayer
{
    /// <summary>
    /// Filled only by init, so calling calc before init indexes an empty list.
    /// </summary>
    protected List<PassiveNeuron> neuron;
    public InputLayer(int numberOfNeurons, ActivationFunction aF, int numberOfInputs)
           : base(numberOfNeurons, aF, numberOfInputs)
    {
        neuron = new List<PassiveNeuron>();
            
    }
    public override void calc()
    {
        for (int iCount = 0; iCount < numberOfNeurons; iCount++)
        {
            // Inputs must hold at least numberOfNeurons values; neuron i reads only Inputs[i].
            neuron[iCount].setInput(Inputs[iCount]);
            neuron[iCount].calc();
            try
            {
                Outputs[iCount] = neuron[iCount].getOutput();
            }
            catch (Exception)
            {
                Outputs.Add(neuron[iCount].getOutput());
            }
        }
    }

    /// <summary>
    /// Tops both lists up to numberOfNeurons, so repeated calls add nothing and NeuralNet can size
    /// the next layer from Outputs.Count.
    /// </summary>
    public override void init()
    {

        while (neuron.Count < numberOfNeurons)
        {
            neuron.Add(new PassiveNeuron(activationFunction));
        }
        while (Outputs.Count < numberOfNeurons)
        {
            Outputs.Add(0);
        }
    }

    public override String toString()
    {
        String retString = String.Empty;
        for (int iCount = 0; iCount < numberOfNeurons; iCount++)
        {
            retString += (neuron[iCount].toString() + "  ;  ");
        }
        return retString;
    }

    public virtual PassiveNeuron GetNeuron(int index)
    {
        return null;
    }

    /// <summary>
    /// Passive neurons have no bias weight, so both bias calls do nothing here.
    /// </summary>
    public override void activateBias()
    {
    }

    public override void deactivateBias()
    {
    }

}
