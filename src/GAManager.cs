/*
 * Drives the evolution of rocket controllers: it builds genetic-algorithm pools of neural nets,
 * clones the rocket prefab once per candidate, starts each candidate's simulation coroutine
 * concurrently and polls every second until all report finished before scoring, evolving and
 * saving. Start fills the network and GA parameters that every coroutine reads, so it has to run
 * before any of them. The learn coroutine signals completion only through the shared learnt flag,
 * which competition and royale clear and then wait on. Lower fitness counts as better: learning
 * stops once candidate 0 is at or below acceptCrit, and royale keeps the lowest total.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GAManager : MonoBehaviour
{
    // The rocket to be spawned in
    public GameObject rocket;
    // Game Objects that act as the test subjects
    public GameObject[] target;

    public GameObject[] contactTargets;

    /// <summary>
    /// Start copies this array into target, so these are the targets every coroutine uses by
    /// default.
    /// </summary>
    public GameObject[] carrierTargets;

   
    // Genetic Algoriths to establish the 
    // routes taken
    List<GA> ga;

    /// <summary>
    /// Set by learn when its generation loop ends; competition and royale clear it before starting
    /// learn and poll it once a second, so only one learn run should be in flight per waiting
    /// caller.
    /// </summary>
    bool learnt;

    
    // Start of the object in Game Time
    float startTime = 40;

    // Max Number of generations
    int maxGenerations = 30;

    // Refers to the acceptance criteria of the 
    // Fitness score.
    float acceptCrit = 10;

    /* Paramter values for Genetic Algorithm */

    ActivationFunction inAct;
    /// <summary>
    /// Read per hidden layer, so keep its length equal to that of numOfHiddenNeurons.
    /// </summary>
    ActivationFunction[] hidAct;
    ActivationFunction outAct;

    int numOfInputs;
    int[] numOfHiddenNeurons;
    int numOfOutputs;
    
    int maxCandidates;

    float mutationThreshold;
    float mutationMaxChange;
    int selection;
    int mutationCount;
    
    /// <summary>
    /// Sets up 7 inputs, two hidden layers of 5 neurons and 2 outputs, so each first hidden neuron
    /// holds 7 weights plus a bias weight and each output neuron 5 plus one.
    /// </summary>
    public void Start()
    {
        inAct = new Linear();
        hidAct = new ActivationFunction[] { new HyperTan(), new Linear() };
        outAct = new HyperTan();

        numOfInputs = 7;
        numOfHiddenNeurons = new int [] { 5, 5 };
        numOfOutputs = 2;

        maxCandidates = 150;

        mutationThreshold = 0.4f;
        mutationMaxChange = 0.1f;
        selection = 25;
        mutationCount = 1;

        // Replaces whatever target array was assigned in the Inspector, so the carrier targets
        // drive every run.
        target = carrierTargets;
    }

    /// <summary>
    /// Trains one fresh GA per target in sequence, saving each pool once its learn run ends, then
    /// merges all pools into the first GA and saves that; the merge arguments 60 and 150 are passed
    /// through as they stand.
    /// </summary>
    IEnumerator competition()
    {
        ga = new List<GA>();
        for (int iCount = 0; iCount < target.Length; iCount++)
        {
            learnt = false;
            Debug.Log("Experiment: " + iCount);
            ga.Add(new GA(numOfInputs, numOfOutputs, numOfHiddenNeurons, inAct, hidAct, outAct, maxCandidates, mutationThreshold, mutationMaxChange, selection, target[iCount], mutationCount));
            // learn runs as its own coroutine; the loop below only waits, so the next target does
            // not start until learn sets learnt.
            StartCoroutine(learn(ga[iCount], iCount));
            while (!learnt)
            {
                yield return new WaitForSeconds(1);
            }
            // Each target's pool goes to its own numbered file.
            GA.writeGA(ga[iCount], @"C:/Users/Velnelin/Documents/RocketNet/nn" + iCount + ".txt");
        }

        Debug.Log("Merging");
        // Needs at least one target, since ga[0] is indexed; that GA's pool is replaced by the
        // merged result.
        ga[0].setPool(GA.mergeGA(ga, 60, 150));
        GA.writeGA(ga[0], @"C:/Users/Velnelin/Documents/RocketNet/out1.txt");
    }

    List<NeuralNet> variationGenerator(float variation)
    {
        return null;
    }

    /// <summary>
    /// Loads saved nets and scores every candidate on all targets each generation, summing each
    /// target's final fitness into the overall fitness before evolving once on that total. Example:
    /// scores 3, 5 and 4 on three targets give an overall fitness of 12.
    /// </summary>
    IEnumerator multiTargetLearnOverall(string inPath, string outPath, GameObject[] targets, bool evolve = true)
    {
        GA ga = new GA(numOfInputs, numOfOutputs, numOfHiddenNeurons, inAct, hidAct, outAct,
                        maxCandidates, mutationThreshold, mutationMaxChange, selection, target[0], mutationCount);
        // The GA and pool are built with target[0] from the field, not from the targets parameter;
        // setTarget below switches the target before each round.
        ga.setPool(createPool(GA.readFile(inPath, numOfInputs, numOfOutputs, numOfHiddenNeurons, inAct, hidAct, outAct),target[0]));

        for (int iCount = 0; iCount < maxGenerations; iCount++)
        {
            Debug.Log("Experiment: " + iCount);
            for (int a = 0; a < ga.getPoolSize(); a++)
            {
                // Reset every generation so the sum covers only this generation's targets.
                ga.getCandidate(a).setOverallFitness(0);
            }
            for (int iCount2 = 0; iCount2 < targets.Length; iCount2++)
            {
                Debug.Log("    Target: " + iCount2);
                ga.setTarget(targets[iCount2]);

                for (int a = 0; a < ga.getPoolSize(); a++)
                {
                    Body tempBody = ga.getCandidate(a);
                    // Each candidate drives its own clone of the rocket prefab, placed at the
                    // prefab's position and rotation.
                    GameObject go = Instantiate(rocket, rocket.transform.position, rocket.transform.rotation).gameObject;
                    StartCoroutine(tempBody.simulate(startTime, go));
                }
                bool fini = false;
                // Polls once a second; a single unfinished candidate keeps the loop waiting.
                while (!fini)
                {
                    yield return new WaitForSeconds(1);
                    fini = true;
                    for (int a = 0; a < ga.getPoolSize(); a++)
                    {
                        if (!ga.getCandidate(a).isFinished())
                        {
                            fini = false;
                        }
                    }

                }
                for (int a = 0; a < ga.getPoolSize(); a++)
                {
                    ga.getCandidate(a).setOverallFitness(ga.getCandidate(a).getOverallFitness() + ga.getCandidate(a).getFinalFitness());
                }
            }
            if (evolve)
            {
                // Selection, crossover and mutation run once per generation, after all targets
                // have been scored.
                ga.overallSelect();
                ga.crossover();
                ga.mutate();
            }
            string message = string.Empty;
            for (int a = 0; a < ga.getPoolSize(); a++)
            {
                // Logs getFinalFitness, not the summed overall fitness.
                message += "    " + ga.getCandidate(a).getFinalFitness() + "\n";
            }
            Debug.Log(message);
            // Saves after every generation, not only at the end.
            GA.writeGA(ga, outPath);
        }
        Debug.Log("Finished");
    }

    /// <summary>
    /// Unlike multiTargetLearnOverall, this evolves after each target's round inside a generation,
    /// so the pool changes between targets, and it runs simulateCarrier instead of simulate.
    /// </summary>
    IEnumerator multiTargetLearn(string inPath, string outPath, GameObject[] targets, bool evolve = true)
    {
        GA ga = new GA(numOfInputs, numOfOutputs, numOfHiddenNeurons, inAct, hidAct, outAct,
                        maxCandidates, mutationThreshold, mutationMaxChange, selection, target[0], mutationCount);
        ga.setPool(createPool(GA.readFile(inPath, numOfInputs, numOfOutputs, numOfHiddenNeurons, inAct, hidAct, outAct), target[0]));

        for (int iCount = 0; iCount < maxGenerations; iCount++)
        {
            Debug.Log("Experiment: " + iCount);
            for (int iCount2 = 0; iCount2 < targets.Length; iCount2++)
            {
                ga.setTarget(targets[iCount2]);
                
                for (int a = 0; a < ga.getPoolSize(); a++)
                {
                    Body tempBody = ga.getCandidate(a);
                    GameObject go = Instantiate(rocket, rocket.transform.position, rocket.transform.rotation).gameObject;
                    StartCoroutine(tempBody.simulateCarrier(startTime, go));
                }
                bool fini = false;
                while (!fini)
                {
                    yield return new WaitForSeconds(1);
                    fini = true;
                    for (int a = 0; a < ga.getPoolSize(); a++)
                    {
                        if (!ga.getCandidate(a).isFinished())
                        {
                            fini = false;
                        }
                    }

                }
                // Skipped throughout the last generation so the pool saved at the end is the one
                // just measured.
                if (evolve && iCount != maxGenerations - 1)
                {
                    ga.evolve();
                }
                string message = string.Empty;
                for (int a = 0; a < ga.getPoolSize(); a++)
                {
                    message += "    " + ga.getCandidate(a).getFinalFitness() + "\n";
                }
                Debug.Log(message);
            }
            // Saved once per generation, after all targets.
            GA.writeGA(ga, outPath);
        }
        Debug.Log("Finished");
    }


    /// <summary>
    /// Wraps each loaded net in a Body bound to the same target; an empty list gives an empty pool.
    /// </summary>
    static List<Body> createPool(List<NeuralNet> nets, GameObject target)
    {
        List<Body> pool = new List<Body>();
        for (int cCount = 0; cCount < nets.Count; cCount++)
        {
            pool.Add(new Body(nets[cCount], target));
        }
        return pool;
    }

    /// <summary>
    /// Scores an existing pool on each target without evolving, sums each candidate's scores across
    /// targets and writes the net with the lowest total to path; maxGenerations is set to 1 here
    /// and stays so for later runs.
    /// </summary>
    IEnumerator royale(GA ga, string path)
    {
        // One score list per target plus a last slot holding the per-candidate totals.
        List<float>[] fitness = new List<float>[target.Length + 1];
        maxGenerations = 1;
        for (int iCount = 0; iCount < target.Length; iCount++)
        {
            learnt = false;
            fitness[iCount] = new List<float>();
            ga.setTarget(target[iCount]);
            ga.resetFitness();
            // With evolve false and maxGenerations at 1, learn simulates the pool at most once for
            // this target.
            StartCoroutine(learn(ga, iCount, false));
            while (!learnt)
            {
                yield return new WaitForSeconds(1);
            }
            for (int cCount = 0; cCount < ga.getPoolSize(); cCount++)
            {
                fitness[iCount].Add(ga.getCandidate(cCount).getFinalFitness());
            }
        }
        fitness[target.Length] = new List<float>();
        for (int cCount = 0; cCount < ga.getPoolSize(); cCount++)
        {
            for (int iCount = 0; iCount < target.Length; iCount++)
            {
                // The totals list starts empty: for the first target, indexing past its end throws
                // and the catch appends that score, and later targets add onto the entry. Example:
                // scores 4 then 6 give 4 through the catch, then 10.
                try
                {
                    fitness[target.Length][cCount] += fitness[iCount][cCount];
                }
                catch (Exception)
                {
                    fitness[target.Length].Add(fitness[iCount][cCount]);
                }
            }
        }
        int minIndex = 0;
        for(int i =0; i < ga.getPoolSize(); i++)
        {
            // Using <= lets a later candidate replace an equal earlier one, so ties go to the
            // highest index.
            if(fitness[target.Length][i]<=fitness[target.Length][minIndex])
            {
                minIndex = i;
            }
        }
        // Only the winning candidate's net is written.
        GA.writeNet(ga.getCandidate(minIndex).Net, path);
        Debug.Log("Finished");
    }
    
    /// <summary>
    /// Runs up to maxGenerations generations on one GA, stopping early once candidate 0's final
    /// fitness is at most acceptCrit; each generation simulates the whole pool, waits for every
    /// candidate, evolves and logs the scores.
    /// </summary>
    IEnumerator learn(GA currentGA, int index, bool evolve = true)
    {
        for (int iCount = 0; iCount < maxGenerations && currentGA.getCandidate(0).getFinalFitness() > acceptCrit; iCount++)
        {
            for (int a = 0; a < currentGA.getPoolSize(); a++)
            {
                Body tempBody = currentGA.getCandidate(a);
                GameObject go = Instantiate(rocket, rocket.transform.position, rocket.transform.rotation).gameObject;
                StartCoroutine(tempBody.simulate(startTime, go));
            }
            bool fini = false;
            while (!fini)
            {
                yield return new WaitForSeconds(1);
                fini = true;
                for (int a = 0; a < currentGA.getPoolSize(); a++)
                {
                    if (!currentGA.getCandidate(a).isFinished())
                    {
                        fini = false;
                    }
                }
            }

            // Skipped after the final allowed generation so the last evaluated pool is kept as it
            // is.
            if(evolve && iCount != maxGenerations - 1)
            {
                currentGA.evolve();
            }
            string message = string.Empty;
            for (int a = 0; a < currentGA.getPoolSize(); a++)
            {
                message += "    " + currentGA.getCandidate(a).getFinalFitness() + "\n";
            }
            Debug.Log(message);
        }
        // Set only after the loop; callers waiting on learnt resume at their next one-second poll.
        learnt = true;
    }
}
