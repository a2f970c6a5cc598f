/*
 * One guess from the classifier's JSON: a class name and its probability.
 */
using System;

[Serializable]
public class DrawingGuess
{
	public string name;
	public float prob;
}
