/*
 * An empty subclass of BoostUnit that adds no members of its own.
 */
using UnityEngine;


public class AttackBoost : BoostUnit
{ 
}
