/*
 * Base for one layer of a feed-forward net: it owns its neurons, holds the input and output value
 * lists, and links to neighbouring layers. Setting PrevLayer makes Inputs refer to the previous
 * layer's Outputs list, and calc re-reads that reference, so computing layers in order feeds each
 * one the values just produced. init must run before calc, because it creates the neurons and pads
 * Outputs to the layer's size.
 */
using System.Collections.Generic;
using System;

public abstract class NeuralLayer
{

    protected int numberOfNeurons;
    protected int numberOfInputs;

    protected List<Neuron> neurons;

    public NeuralLayer NextLayer { get; set; }
    private NeuralLayer prevLayer;
    public NeuralLayer PrevLayer
    {
        get
        {
            return prevLayer;
        }
        set
        {
            if (value != null)
            {
                prevLayer = value;
                // Shares the list rather than copying it, so values the previous layer writes into
                // its Outputs are seen here; a null value is ignored and keeps the old link.
                Inputs = prevLayer.Outputs;
            }
        }
    }
    protected ActivationFunction activationFunction;
    public List<float> Inputs { get; set; }
    public List<float> Outputs { get; set; }


    public NeuralLayer(int numberOfNeurons, ActivationFunction aF, int numberOfInputs)
    {
        this.numberOfNeurons = numberOfNeurons;
        this.numberOfInputs = numberOfInputs;
        Inputs = new List<float>();
        Outputs = new List<float>();
        this.neurons = new List<Neuron>();
        this.activationFunction = aF;
    }


    public virtual void init()
    {
        for (int iCount = 0; iCount < numberOfNeurons; iCount++)
        {
            try
            {
                // Existing neurons get fresh random weights; when iCount is past the end of the
                // list the indexer throws, and a new neuron is created and initialised instead.
                neurons[iCount].init();
            }
            catch (Exception)
            {
                neurons.Add(new Neuron(activationFunction,numberOfInputs));
                neurons[iCount].init();
            }
            // Pads Outputs with zeros so calc can write by index and the next layer can size its
            // weights from Outputs.Count.
            if(Outputs.Count < numberOfNeurons)
            {
                Outputs.Add(0);
            }
        }
    }
    public virtual void calc()
    {
        if (prevLayer != null)
        {
            Inputs = prevLayer.Outputs;
        }
        for (int iCount = 0; iCount < numberOfNeurons; iCount++)
        {
            neurons[iCount].setInputs(Inputs);
            neurons[iCount].calc();
            try
            {
                Outputs[iCount] = neurons[iCount].getOutput();
            }
            catch (Exception)
            {
                Outputs.Add(neurons[iCount].getOutput());
            }
         }
    }

    public virtual string toString()
    {
        String retString = string.Empty;
        for (int iCount = 0; iCount < numberOfNeurons; iCount++)
        {
            retString += neurons[iCount].toString()+";";
        }
        // Each neuron's weights end with ';' and the whole layer ends with ':'.
        return retString+":";
    }
    
    public virtual Neuron getNeuron(int index)
    {

        return neurons[index];
    }

    public virtual void activateBias()
    {
        for(int iCount = 0; iCount < numberOfNeurons; iCount++)
        {
            neurons[iCount].activateBias();
        }
    }

    public virtual void deactivateBias()
    {
        for (int iCount = 0; iCount < numberOfNeurons; iCount++)
        {
            neurons[iCount].deactivateBias();
        }
    }
}
