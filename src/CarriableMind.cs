/*
 * Carriable object with a Ready flag that the door controllers raise; carrying itself is left
 * entirely to the base class.
 */
using UnityEngine;

public class CarriableMind : CarriableObject {

    Coroutine CoroutineSmallerAnim;
    Coroutine CoroutineBiggerAnim;
    public bool Ready = false;

    public override void StartCarrying()
    {
        base.StartCarrying();
    }

    public override void StopCarrying()
    {
        base.StopCarrying();
    }
}
