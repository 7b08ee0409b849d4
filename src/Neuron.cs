/*
 * A weighted neuron: it multiplies each input by its weight, adds the bias times one extra weight,
 * and passes the sum through its activation function.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class Neuron
{
    /// <summary>
    /// Holds inputSize + 1 weights once init has run; the last one multiplies the bias.
    /// </summary>
    private List<float> weights;
    private List<float> input;
    private int inputSize;
    private float output;
    private float bias =1;


    private ActivationFunction activationFunction;

    public Neuron(ActivationFunction f, int iSize)
    {
        weights = new List<float>();
        this.activationFunction = f;
        inputSize = iSize;

    }

    public void init()
    {
        // Runs inputSize + 1 times so the bias weight is included; existing weights are redrawn in
        // [-1, 1] and missing ones appended.
        for (int iCount = 0; iCount <= inputSize; iCount++)
        {
            try
            {
                weights[iCount] = UnityEngine.Random.Range(-1f, 1f);
            }
            catch (Exception)
            {
                weights.Add(UnityEngine.Random.Range(-1f, 1f));
            }
        }
    }

    //Sets the inputs for calculation
    public void setInputs(List<float> input)
    {

        // Keeps a reference to the caller's list, so later changes to that list affect the next
        // calc.
        this.input = input;
    }
   
    public void updateWeight(int i, float weight)
    {
        weights[i] = weight;
    }
    public List<float> getWeights()
    {
        return weights;
    }
    public float getWeight(int index)
    {
        return weights[index];
    }

    public int getNumberOfInputs()
    {
        return inputSize;
    }
    public void setOutput(float output)
    {
        this.output = output;
    }

    public float getOutput()
    {
        return output;
    }
    //Calculates output
    public void calc()
    {
        float sum = 0.0f;

        // With no inputs set the sum stays 0 and the output is the activation of 0. Example:
        // inputs 0.5 and -1, weights 0.2, 0.4 and 0.1 and bias 1 give 0.1 - 0.4 + 0.1 = -0.2
        // before activation.
        if (input != null)
        {
            for (int iCount = 0; iCount < inputSize; iCount++)
            {
                sum += input[iCount] * weights[iCount];
            }
            sum += bias * weights[inputSize];
        }
        this.output = activationFunction.Calc(sum);
    }

    public string toString()
    {
        string retString = string.Empty;
        for (int iCount = 0; iCount < weights.Count; iCount++)
        {
            retString += weights[iCount] + ",";
        }
        return retString;
    }

    public void activateBias()
    {
        bias = 1.0f;
    }

    public void deactivateBias()
    {
        // The bias weight stays in the list but contributes nothing while bias is 0.
        bias = 0.0f;
    }
}
