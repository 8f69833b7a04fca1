/*
 * A serializable pair of an animation name and an integer weight.
 */
using System;
[System.Serializable]
public class WeightedAnimation
{
	public string animation;
	public int weight;
}
