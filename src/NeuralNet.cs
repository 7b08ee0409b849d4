/*
 * Builds and runs a fully connected feed-forward net: a passive input layer, numOfHiddenLayers
 * weighted hidden layers and a weighted output layer. The constructor creates and initialises each
 * layer and links its PrevLayer so that its Inputs list is the previous layer's Outputs. calc then
 * evaluates the layers from input to output, each reading values the previous one has just
 * written. Callers set Input, call calc and read Output.
 */
using System.Collections.Generic;
using System;

public class NeuralNet
{

    /*
     * One Input Layer (passive)
     * Multiple Hidden Layers
     * One Output layer
     */
    private NeuralLayer inputLayer;
    private List<NeuralLayer> hiddenLayer;
    private NeuralLayer outputLayer;
    
    


    private int numberOfInputs;
    private int numberOfOutputs;
    private int numOfHiddenLayers;
    int[] numOfHiddenNeurons;



    ActivationFunction iAF;
    ActivationFunction [] aF;
    ActivationFunction oAF;

    public NeuralNet(int numberOfInputs, int numberOfOutputs, int[] numberOfHiddenNeurons, ActivationFunction iAF, ActivationFunction [] aF, ActivationFunction oAF, int numOfHiddenLayers, bool bias = true)
    {

        this.numberOfInputs = numberOfInputs;
        this.numberOfOutputs = numberOfOutputs;
        this.numOfHiddenLayers = numOfHiddenLayers;
        this.numOfHiddenNeurons = numberOfHiddenNeurons;
        this.iAF = iAF;
        this.aF = aF;
        this.oAF = oAF;

        // The input count of 1 is not used by InputLayer, whose passive neurons take one value
        // each.
        inputLayer = new InputLayer(numberOfInputs, iAF, 1);
        inputLayer.init();
        // With no hidden layers the output neurons read the inputs directly, each holding
        // numberOfInputs weights plus a bias weight.
        if (numOfHiddenLayers == 0)
        {
            outputLayer = new HOLayer(numberOfOutputs, oAF,numberOfInputs);
            outputLayer.init();

            inputLayer.NextLayer = outputLayer;
            outputLayer.PrevLayer = inputLayer;
            inputLayer.PrevLayer = null;
            outputLayer.NextLayer = null;
        }
        else
        {
            hiddenLayer = new List<NeuralLayer>();
            // Sized from inputLayer.Outputs.Count, which init has padded to numberOfInputs; with 7
            // inputs each first hidden neuron gets 8 weights, the last one for the bias.
            hiddenLayer.Add(new HOLayer(numberOfHiddenNeurons[0], aF[0], inputLayer.Outputs.Count));
            hiddenLayer[0].PrevLayer = inputLayer;
            hiddenLayer[0].init();
            inputLayer.PrevLayer = null;
            inputLayer.NextLayer = hiddenLayer[0];
            // numOfHiddenLayers drives this loop, so numberOfHiddenNeurons and aF need at least
            // that many entries.
            for (int iCount = 1; iCount < numOfHiddenLayers; iCount++)
            {
                hiddenLayer.Add(new HOLayer(numberOfHiddenNeurons[iCount], aF[iCount], hiddenLayer[iCount - 1].Outputs.Count));
                hiddenLayer[iCount].init();
                hiddenLayer[iCount].PrevLayer = hiddenLayer[iCount - 1];
                hiddenLayer[iCount - 1].NextLayer = hiddenLayer[iCount];
            }
            // Each layer's weight count follows the previous layer's size; with hidden sizes 5 and
            // 5 and 2 outputs, each output neuron holds 6 weights.
            outputLayer = new HOLayer(numberOfOutputs, oAF, hiddenLayer[hiddenLayer.Count - 1].Outputs.Count);
            outputLayer.init();
            outputLayer.PrevLayer = hiddenLayer[numOfHiddenLayers-1];
            outputLayer.NextLayer = null;
           
        }
        // The bias choice is applied to every weighted layer after all of them exist.
        if (bias)
        {
            activateBias();
        }
        else
        {
            deactivateBias();
        }
    }
    /// <summary>
    /// A list whose Count differs from numberOfInputs is ignored without error; an accepted list
    /// becomes the input layer's Inputs itself, not a copy.
    /// </summary>
    public List<float> Input { get { if (inputLayer != null) return inputLayer.Inputs; return null; } set { if (value.Count == numberOfInputs) inputLayer.Inputs = value; } }
    /// <summary>
    /// Returns the output layer's own list, whose values the next calc overwrites.
    /// </summary>
    public List<float> Output { get { return outputLayer.Outputs; } set { } }

    public int getNumberOfInputs()
    {
        return numberOfInputs;
    }
    public int getNumberOfHiddenLayers()
    {
        return numOfHiddenLayers;
    }
    public int[] getNumberOfHiddenNeurons()
    {
        return numOfHiddenNeurons;
    }
    public ActivationFunction getIAF()
    {
        return iAF;
    }
    public ActivationFunction[] getAF()
    {
        return aF;
    }
    public ActivationFunction getOAF()
    {
        return oAF;
    }

    public void calc()
    {
        // Order matters: each layer takes its predecessor's Outputs reference and reads the values
        // written there earlier in this same call.
        inputLayer.calc();
        for (int iCount = 0; iCount < numOfHiddenLayers; iCount++)
        {
            hiddenLayer[iCount].calc();
        }
        outputLayer.calc();
    }

    public String toString()
    {
        // Only weighted layers are listed, hidden ones first and then the output layer; the
        // passive input layer has no weights.
        String retString = String.Empty;
        for (int iCount = 0; iCount < numOfHiddenLayers; iCount++)
        {
            retString += hiddenLayer[iCount].toString();
        }
        retString += outputLayer.toString();
        return retString;
    }

    public NeuralLayer getInputLayer()
    {
        return inputLayer;
    }

    public NeuralLayer getHiddenLayer(int index)
    {
        return hiddenLayer[index];
    }
    public NeuralLayer getOutputLayer()
    {
        return outputLayer;
    }

    public virtual void activateBias()
    {
        for (int iCount = 0; iCount < numOfHiddenLayers; iCount++)
        {
            hiddenLayer[iCount].activateBias();
        }
        outputLayer.activateBias();
    }

    public virtual void deactivateBias()
    {
        for (int iCount = 0; iCount < numOfHiddenLayers; iCount++)
        {
            hiddenLayer[iCount].deactivateBias();
        }
        outputLayer.deactivateBias();
    }
}
