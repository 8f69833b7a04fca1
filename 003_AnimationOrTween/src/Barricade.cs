/*
 * An empty subclass of BaseCharacter; all its behavior comes from the base.
 */
using UnityEngine;

public class Barricade :BaseCharacter  {
}
