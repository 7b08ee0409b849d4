/*
 * Evolves a pool of Body objects, each carrying a NeuralNet, by a genetic algorithm. Fitness must
 * already be stored on each body before evolve runs. select then sorts the pool so the lowest
 * fitness comes first, crossover overwrites every slot from index selection onward with children
 * bred from the first selection slots, and mutate perturbs weights in those same slots. Nets are
 * saved one per line by writeGA and writeNet and rebuilt by readLine and readFile. mergeGA pools
 * survivors from several GAs and breeds a new population through the first GA.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

//Creates the GA
public class GA {
    private int numberOfInputs;
    private int numberOfOutputs;
    private int[] numberOfHiddenNeurons; 
    private int numberOfHiddenLayers;
	private GameObject target;
	
	/// <summary>
	/// Input, per-hidden-layer and output activation functions; every net this class builds gets
	/// the same set, so crossover children match their parents' layout.
	/// </summary>
	private ActivationFunction iAF;
	private ActivationFunction[] aF;
	private ActivationFunction oAF;

	private int maxCandidates;
	private float mutationThreshold;
	private float mutationMaxChange;
	/// <summary>
	/// How many bodies at the front of the sorted pool act as parents and are left untouched by
	/// crossover and mutate; it must be at least 1 and at most the pool size for crossover to pick
	/// parents.
	/// </summary>
	private int selection;
	private int mutationCount;

	private List<Body> pool;

	public GA(int numberOfInputs, int numberOfOutputs, int[] numberOfHiddenNeurons, ActivationFunction iAF, ActivationFunction[] aF, ActivationFunction oAF, int maxCandidates, float mutationThreshold, float mutationMaxChange, int selection, GameObject target, int mutationCount, bool bias = true) {
		this.target = target;
		this.numberOfInputs = numberOfInputs;
		this.numberOfOutputs = numberOfOutputs;
		this.numberOfHiddenNeurons = numberOfHiddenNeurons;
		this.numberOfHiddenLayers = numberOfHiddenNeurons.Length;

		this.iAF = iAF;
		this.oAF = oAF;
		this.aF = aF;

		this.maxCandidates = maxCandidates;
		this.mutationThreshold = mutationThreshold;
		this.mutationMaxChange = mutationMaxChange;
		this.selection = selection;

		this.mutationCount = mutationCount;

		this.pool = new List<Body> ();

		// Each candidate starts with its own freshly built net, and all share the GA's target.
		// Bias is switched on or off for the whole pool afterwards.
		for (int i = 0; i < maxCandidates; i++) {
			NeuralNet net = new NeuralNet (numberOfInputs, numberOfOutputs, numberOfHiddenNeurons, iAF, aF, oAF, numberOfHiddenNeurons.Length, true);
			this.pool.Add (new Body (net, target));
		}

		if (bias) {
			this.activateBias();
		} else {
			this.deactivateBias ();
		}
    }

	/// <summary>
	/// Parses one serialized net: ':' separates layers, ';' separates neurons and ',' separates
	/// weights. The last piece of every split is skipped, so each level needs a trailing separator.
	/// For example, "0.1,0.2,;" gives one neuron with weights 0.1 and 0.2. Segments at or beyond
	/// the hidden-layer count all write into the output layer, and empty weight strings leave that
	/// weight as built.
	/// </summary>
	public static NeuralNet readLine(string net, int numOfInputs, int numOfOutputs, int[] numOfHiddenNeurons, ActivationFunction iAF, ActivationFunction[] af, ActivationFunction oAF) {
		NeuralNet output = new NeuralNet (numOfInputs,numOfOutputs,numOfHiddenNeurons,iAF,af,oAF,numOfHiddenNeurons.Length,true);

		string[] layer = net.Split (':');
		for (int i = 0; i < layer.Length - 1; i++) {
			string[] neuron = layer [i].Split (';');
			for (int j = 0; j < neuron.Length - 1; j++) {
				string[] weights = neuron [j].Split (',');
				for (int k = 0; k < weights.Length - 1; k++) {
					if (i < numOfHiddenNeurons.Length) {
						if (weights [k] != string.Empty) {
							output.getHiddenLayer (i).getNeuron (j).updateWeight (k, float.Parse (weights [k]));
						}
					} else {
						if (weights [k] != string.Empty) {
							output.getOutputLayer ().getNeuron (j).updateWeight (k, float.Parse (weights [k]));
						}
					}

				}
			}
		}

		return output;
	}

	/// <summary>
	/// Reads one net per non-empty line using the same format as readLine. An exception while
	/// reading is logged, and the finally block still parses whatever lines were collected before
	/// it, so a partly read file yields fewer nets.
	/// </summary>
	public static List<NeuralNet> readFile(string path, int numOfInputs, int numOfOutputs, int[] numOfHiddenNeurons, ActivationFunction iAF, ActivationFunction[] af, ActivationFunction oAF) {
		List<NeuralNet> networks = new List<NeuralNet> ();

		List<string> lines = new List<string> ();
		try {
			StreamReader reader = new StreamReader (path);
			while (!reader.EndOfStream) {
				string text = reader.ReadLine ();
				if (text != string.Empty) {
					lines.Add (text);
				} else {
					Debug.Log ("Read empty line");
				}
			}
			reader.Close ();
		} catch (System.Exception) {
			Debug.Log ("Error occured while reading");
		} finally {
			for (int i = 0; i < lines.Count; i++) {
				networks.Add (new NeuralNet (numOfInputs, numOfOutputs, numOfHiddenNeurons, iAF, af, oAF, numOfHiddenNeurons.Length, true));
				string[] layer = lines [i].Split (':');
				for (int j = 0; j < layer.Length - 1; j++) {
					string[] neuron = layer [j].Split (';');
					for (int k = 0; k < neuron.Length - 1; k++) {
						string[] weights = neuron [k].Split (',');
						for (int l = 0; l < weights.Length - 1; l++) {
							if (j < numOfHiddenNeurons.Length) {
								if (weights [l] != string.Empty) {
									networks [i].getHiddenLayer (j).getNeuron (k).updateWeight (l, float.Parse (weights [l]));
								}
							} else {
								if (weights [l] != string.Empty) {
									networks [i].getOutputLayer ().getNeuron (k).updateWeight (l, float.Parse (weights [l]));
								}
							}

						}
					}
				}
			}
		}
		return networks;
	}

	/// <summary>
	/// Takes the first selection / ga.Count bodies from each GA and fills the pool up to
	/// maxCandidates with bodies that have no net. Crossover then overwrites those, breeding them
	/// from the merged bodies. The first GA's pool is replaced, so it changes too. Example:
	/// selection 6 across 3 GAs takes 2 from each.
	/// </summary>
	public static List<Body> mergeGA(List<GA> ga, int selection, int maxCandidates) {
		// Integer division, so selection 7 across 2 GAs takes 3 from each. The inner loop is also
		// capped by each GA's own maxCandidates.
		int perGA = selection / ga.Count;

		List<Body> pool = new List<Body> ();

		for (int i = 0; i < ga.Count; i++) {
			for (int j = 0; j < perGA && j < ga[i].maxCandidates; j++) {
				pool.Add(ga[i].getCandidate(j));
			}
		}

		if (pool.Count > 0) {
			int merged = pool.Count;
			while (pool.Count < maxCandidates) {
				// These bodies have a null Net until crossover replaces them: the merged bodies
				// alone are the parents, so every filler is bred.
				pool.Add(new Body(null,pool[0].getTarget()));
			}

			// setPool resizes the first GA to the merged pool and points every body at that GA's
			// target. selection then becomes the number of merged bodies, so all of them serve as
			// parents.
			GA cross = ga [0];
			cross.setPool(pool);
			cross.selection = merged;
			cross.crossover ();

			return cross.pool;
		} else {
			Debug.Log ("Merge failed");
			return null;
		}
	}

	public void setSelection(int selection) {
		this.selection = selection;
	}

	/// <summary>
	/// maxCandidates follows the new pool's size, and every body is retargeted to this GA's current
	/// target.
	/// </summary>
	public void setPool(List<Body> pool) {
		this.pool = pool;
		maxCandidates = pool.Count;
		this.setTarget (target);
	}

	public void setTarget(GameObject target) {
		this.target = target;
		for (int i = 0; i < pool.Count; i++) {
			pool[i].setTarget(target);
		}
	}
    
    public Body getCandidate(int index) {
        return this.pool[index];
    }
    
    public int getPoolSize() {
		return this.pool.Count;
    }

    public void resetFitness() {
        for(int i = 0; i < getPoolSize(); i++) {
            pool[i].resetFitness();
        }
    }

    public void evolve() {
        select();
        crossover();
        mutate();        
    }

    /// <summary>
    /// Ascending sort, so the best (lowest) final fitness lands at index 0 and the first selection
    /// entries become the parents.
    /// </summary>
    public void select() {
		this.pool.Sort (delegate(Body x, Body y) {
			return x.getFinalFitness().CompareTo(y.getFinalFitness());
		});

		string pops = string.Empty;
		for (int i = 0; i < this.maxCandidates; i++) {
			pops += this.pool [i].getFinalFitness () + ";\n";
		}
	}

	/// <summary>
	/// Same ordering as select, but keyed on the overall fitness set through setOverallFitness.
	/// </summary>
	public void overallSelect() {
		this.pool.Sort (delegate(Body x, Body y) {
			return x.getOverallFitness().CompareTo(y.getOverallFitness());
		});

		string pops = string.Empty;
		for (int i = 0; i < this.maxCandidates; i++) {
			pops += this.pool [i].getOverallFitness () + ";\n";
		}
	}

    /// <summary>
    /// Only slots from selection upward are mutated. Each slot gets mutationCount + 1 attempts, and
    /// each attempt fires with probability mutationThreshold.
    /// </summary>
    public void mutate() {
        for(int i = selection; i < maxCandidates; i++) {
			for (int j = 0; j <= mutationCount; j++) {
				if (Random.Range (0.0f, 1.0f) <= mutationThreshold) {
					// The result falls from 1 to numberOfHiddenLayers + 1, and the top value means
					// the output layer. With 2 hidden layers, 1 and 2 pick hidden layers 0 and 1
					// and 3 picks the output layer, so each layer is equally likely.
					int layer = Random.Range (1, numberOfHiddenLayers + 2);
					int neuron;
					NeuralLayer lay = null;

					if (layer == numberOfHiddenLayers + 1) {
						lay = this.pool [i].Net.getOutputLayer ();
						neuron = Random.Range (0, numberOfOutputs);
					} else {
						lay = this.pool [i].Net.getHiddenLayer (layer - 1);
						neuron = Random.Range (0, numberOfHiddenNeurons [layer - 1]);
					}
				
					Neuron n = lay.getNeuron (neuron);
					int number = Random.Range (0, n.getNumberOfInputs ());
					float weight = n.getWeight (number);
					// The new weight is drawn within a fraction of its own size, so 0.5 with
					// mutationMaxChange 0.2 lands between 0.4 and 0.6. A zero weight can never
					// move this way, and the result is clamped to the range -1 to 1.
					weight = Random.Range (weight - (weight * mutationMaxChange), weight + (weight * mutationMaxChange));
					if (weight < -1) {
						weight = -1f;
					} else if (weight > 1) {
						weight = 1;
					}
					n.updateWeight (number, weight);
				}
			}
        }
    }

    /// <summary>
    /// Each step fills two slots with complementary children of the same two parents. Both parents
    /// are drawn at random from the first selection bodies, and the same body may be drawn again in
    /// later steps.
    /// </summary>
    public void crossover() {
        for(int i = selection; i < maxCandidates; i+=2) {

            NeuralNet father = pool[Random.Range(0, selection)].Net;
            NeuralNet mother = null;

            //Ensure that father and mother are different when more than one parent is selected
			while (mother == null || (father == mother && selection > 1)) {
				mother = pool [Random.Range (0, selection)].Net;
			}

            NeuralNet child1 = new NeuralNet(numberOfInputs, numberOfOutputs, numberOfHiddenNeurons, iAF, aF, oAF, numberOfHiddenNeurons.Length,true);
            NeuralNet child2 = new NeuralNet(numberOfInputs, numberOfOutputs, numberOfHiddenNeurons, iAF, aF, oAF, numberOfHiddenNeurons.Length,true);
            for (int j = 0; j < numberOfHiddenLayers; j++) {
                int inputSize;
                if(j == 0) {
                    inputSize = numberOfInputs;
                } else {
                    inputSize = numberOfHiddenNeurons[j-1];
                }
                for(int k = 0; k < numberOfHiddenNeurons[j]; k++) {
                    // inputSize + 1 covers every input weight plus one extra index, matching what
                    // readLine and mutate can address. Each weight goes to child1 from one parent
                    // and to child2 from the other with even odds.
                    for(int l = 0; l < inputSize + 1; l++) {
                        if(Random.Range(0.0f,1.0f) <= 0.5f) {
                            child1.getHiddenLayer(j).getNeuron(k).updateWeight(l, father.getHiddenLayer(j).getNeuron(k).getWeight(l));
                            child2.getHiddenLayer(j).getNeuron(k).updateWeight(l, mother.getHiddenLayer(j).getNeuron(k).getWeight(l));
                        } else {
                            child1.getHiddenLayer(j).getNeuron(k).updateWeight(l, mother.getHiddenLayer(j).getNeuron(k).getWeight(l));
                            child2.getHiddenLayer(j).getNeuron(k).updateWeight(l, father.getHiddenLayer(j).getNeuron(k).getWeight(l));
                        }
                    }
                }
            }
            for(int j = 0; j < numberOfOutputs; j++) {
                int inputSize;
                if(numberOfHiddenLayers == 0) {
                    inputSize = numberOfInputs;
                } else {
                    inputSize = numberOfHiddenNeurons[numberOfHiddenLayers-1];
                }
                for(int k = 0; k < inputSize + 1; k++) {
                    if(Random.Range(0.0f,1.0f) <= 0.5f) {
                        child1.getOutputLayer().getNeuron(j).updateWeight(k, father.getOutputLayer().getNeuron(j).getWeight(k));
                        child2.getOutputLayer().getNeuron(j).updateWeight(k, mother.getOutputLayer().getNeuron(j).getWeight(k));
                    } else {
                        child1.getOutputLayer().getNeuron(j).updateWeight(k, mother.getOutputLayer().getNeuron(j).getWeight(k));
                        child2.getOutputLayer().getNeuron(j).updateWeight(k, father.getOutputLayer().getNeuron(j).getWeight(k));
                    }
                }
            }
            pool[i].Net = child1;
			// When the number of slots after selection is odd, the last step has no second slot
			// and child2 is dropped.
			if(i+1 < maxCandidates) {
                pool[i+1].Net = child2;
            }
        }
		Debug.Log ("crossover complete");
    }

    public void activateBias() {
        for(int i = 0; i < pool.Count; i++) {
            pool[i].Net.activateBias();
        }
    }

    public void deactivateBias() {
        for(int i = 0; i < pool.Count; i++) {
            pool[i].Net.deactivateBias();
        }
    }

	/// <summary>
	/// Deleting first means the append-mode writer starts from an empty file, leaving one line per
	/// pool member in the format readFile reads back.
	/// </summary>
	public static void writeGA(GA ga, string path) {
		System.IO.File.Delete (path);
		System.IO.StreamWriter file = new System.IO.StreamWriter (path, true);
		for (int i = 0; i < ga.getPoolSize (); i++) {
			file.WriteLine (ga.getCandidate (i).Net.toString ());
		}
		file.Close ();
	}

	public static void writeNet(NeuralNet net, string path) {
		System.IO.File.Delete (path);
		System.IO.StreamWriter file = new System.IO.StreamWriter (path, true);
		file.WriteLine (net.toString ());
		file.Close ();
	}

	/// <summary>
	/// Concatenates the serialized nets in pool order, each followed by a newline, matching the
	/// layout writeGA writes to disk.
	/// </summary>
	public string toString() {
		string output = string.Empty;
		for (int i = 0; i < this.getPoolSize (); i++) {
			output += this.pool [i].Net.toString ()+"\n";
		}
		return output;
	}
}
