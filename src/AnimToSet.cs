/*
 * Groups an animator with a parameter name and one value each of bool, int and float.
 */
using UnityEngine;

struct AnimToSet
{
    public Animator animator;
    public string name;
    public bool boolValue;
    public int intValue;
    public float floatValue;
}
