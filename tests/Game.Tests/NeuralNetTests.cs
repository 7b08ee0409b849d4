/*
 * Tests GA and NeuralNet on one fixed shape built by NewGA: 7 inputs, 2 outputs and two hidden
 * layers of 5, using HyperTan and Linear activations. Run sets the input, calls calc and copies
 * Output, so a stored result is not changed by a later run on the same net. Private fields, namely
 * AITeam's weight string and Body's fitness, are reached through reflection. The file and string
 * readers get the same shape and activations as NewGA, so the nets they build compare directly
 * with the created ones.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Xunit;

// Nets compute; pools select, cross over, mutate and merge; pools and nets go to files and back.
public class NeuralNetTests
{
    /// <summary>
    /// Two hidden layers of five neurons each, used both for creating pools and for reading them
    /// back.
    /// </summary>
    static readonly int[] Hidden = { 5, 5 };

    static GA NewGA(int candidates, int selection, float mutation, bool bias = true)
    {
        // The candidate count, mutation rate, selection count and bias flag come from the caller;
        // the other arguments are fixed.
        return new GA(7, 2, Hidden, new Linear(), new ActivationFunction[] { new HyperTan(), new Linear() }, new HyperTan(),
            candidates, mutation, 0.1f, selection, null, 1, bias);
    }

    static List<float> Run(NeuralNet net, params float[] inputs)
    {
        net.Input = new List<float>(inputs);
        net.calc();
        // Copying keeps the returned list apart from the net's own Output.
        return new List<float>(net.Output);
    }

    /// <summary>
    /// Seven values, one for each input neuron.
    /// </summary>
    static readonly float[] Inputs = { 1, 0, 0.25f, -0.5f, 0.1f, 0.9f, -0.3f };

    [Fact]
    public void PoolWrittenAndReadBackGivesSameNets()
    {
        GA ga = NewGA(4, 2, 0.4f);
        // A random temporary name keeps runs apart, and the file is deleted straight after
        // reading.
        string path = Path.Combine(Path.GetTempPath(), "ga-" + Path.GetRandomFileName());
        GA.writeGA(ga, path);
        List<NeuralNet> read = GA.readFile(path, 7, 2, Hidden, new Linear(), new ActivationFunction[] { new HyperTan(), new Linear() }, new HyperTan());
        File.Delete(path);

        Assert.Equal(4, read.Count);
        for (int i = 0; i < 4; i++)
        {
            NeuralNet original = ga.getCandidate(i).Net;
            // Each read net must match its original both in text form and in its outputs for the
            // same inputs.
            Assert.Equal(original.toString(), read[i].toString());
            Assert.Equal(Run(original, Inputs), Run(read[i], Inputs));
        }
    }

    [Fact]
    public void ReadLineTakesAITeamsWeights()
    {
        // Reads the private instance field net from a new AITeam as the weight string.
        string weights = (string)typeof(AITeam).GetField("net", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(new AITeam());
        NeuralNet net = GA.readLine(weights, 7, 2, Hidden, new Linear(), new ActivationFunction[] { new HyperTan(), new Linear() }, new HyperTan());

        // Index 7 in the first hidden layer and index 5 in the output layer are each the slot
        // after the last input, the same kind of slot the bias test varies.
        Assert.Equal(0.007461733f, net.getHiddenLayer(0).getNeuron(0).getWeight(0));
        Assert.Equal(-0.5427237f, net.getHiddenLayer(0).getNeuron(3).getWeight(7));
        Assert.Equal(0.6114674f, net.getHiddenLayer(1).getNeuron(1).getWeight(1));
        Assert.Equal(0.01816356f, net.getOutputLayer().getNeuron(1).getWeight(5));
        // The same string always flies the same way.
        NeuralNet again = GA.readLine(weights, 7, 2, Hidden, new Linear(), new ActivationFunction[] { new HyperTan(), new Linear() }, new HyperTan());
        List<float> output = Run(net, Inputs);
        Assert.Equal(output, Run(again, Inputs));
        // The output layer is HyperTan, so every output stays within -1 to 1.
        Assert.All(output, o => Assert.InRange(o, -1f, 1f));
        // Far past its range a HyperTan neuron gives its limits, never NaN.
        Assert.Equal(new[] { -1f, 1f }, new[] { new HyperTan().Calc(-30), new HyperTan().Calc(30) });
    }

    [Fact]
    public void EvolveKeepsTheFittestAndBreedsTheRestFromThem()
    {
        // A mutation rate of 0 means children can hold only their parents' weights.
        GA ga = NewGA(6, 2, 0f);
        // Fitness starts at 1000 and lower is better: the last two become the fittest.
        List<Body> pool = new List<Body>();
        for (int i = 0; i < 6; i++) pool.Add(ga.getCandidate(i));
        // Fitness values of 1 and 2, well below the starting 1000, make bodies 4 and 5 the
        // fittest, with body 4 first.
        typeof(Body).GetField("fitness", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(pool[4], 1f);
        typeof(Body).GetField("fitness", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(pool[5], 2f);
        NeuralNet best = pool[4].Net, second = pool[5].Net;

        ga.evolve();

        // evolve puts the two fittest into places 0 and 1 as the very same net objects.
        Assert.Same(best, ga.getCandidate(0).Net);
        Assert.Same(second, ga.getCandidate(1).Net);
        for (int c = 2; c < 6; c++)
        {
            NeuralNet child = ga.getCandidate(c).Net;
            Assert.NotSame(best, child);
            // Every output weight of each child, indices 0 to 5 across both neurons, must equal
            // the weight at the same position in one parent.
            for (int n = 0; n < 2; n++)
                for (int w = 0; w <= 5; w++)
                {
                    float v = child.getOutputLayer().getNeuron(n).getWeight(w);
                    Assert.True(v == best.getOutputLayer().getNeuron(n).getWeight(w) || v == second.getOutputLayer().getNeuron(n).getWeight(w));
                }
        }
    }

    [Fact]
    public void MergeTakesAShareOfEachPoolAndBreedsTheRest()
    {
        GA a = NewGA(4, 2, 0f), b = NewGA(4, 2, 0f);
        NeuralNet a0 = a.getCandidate(0).Net, a1 = a.getCandidate(1).Net, b0 = b.getCandidate(0).Net, b1 = b.getCandidate(1).Net;

        // A selection of 4 over two pools takes two nets from each, in order, and breeds the
        // remaining two of the 6.
        List<Body> merged = GA.mergeGA(new List<GA> { a, b }, 4, 6);

        Assert.Equal(6, merged.Count);
        Assert.Equal(new[] { a0, a1, b0, b1 }, new[] { merged[0].Net, merged[1].Net, merged[2].Net, merged[3].Net });
        Assert.NotNull(merged[4].Net);
        Assert.NotNull(merged[5].Net);
        // A selection of 1 with two pools returns null.
        Assert.Null(GA.mergeGA(new List<GA> { a, b }, 1, 6));
        // A selection that does not split evenly breeds every filler from the bodies merged.
        merged = GA.mergeGA(new List<GA> { NewGA(4, 2, 0f), NewGA(4, 2, 0f), NewGA(4, 2, 0f) }, 4, 6);
        Assert.All(merged, m => Assert.NotNull(m.Net));
    }

    [Fact]
    public void BiasOffLeavesTheBiasWeightUnused()
    {
        NeuralNet withBias = NewGA(1, 1, 0f, true).getCandidate(0).Net;
        NeuralNet noBias = NewGA(1, 1, 0f, false).getCandidate(0).Net;
        // The second hidden layer is linear, so its outputs show the bias weight's part without saturating.
        foreach (NeuralNet net in new[] { withBias, noBias })
        {
            Run(net, Inputs);
            float before = net.getHiddenLayer(1).Outputs[0];
            Neuron n = net.getHiddenLayer(1).getNeuron(0);
            n.updateWeight(5, n.getWeight(5) + 0.5f);
            Run(net, Inputs);
            Assert.Equal(net == withBias ? before + 0.5f : before, net.getHiddenLayer(1).Outputs[0], 4);
        }
    }
}
