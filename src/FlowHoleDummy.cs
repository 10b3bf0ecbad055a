/*
 * Gives an object a serialized reference to a FlowHole and no behavior of its own.
 */
using UnityEngine;

public class FlowHoleDummy : MonoBehaviour
{
    public FlowHole flowHole;
}
