/*
 * While enabled, OnHit listens to ManagerHits.CreateHit and passes the subject's IEffectDealer
 * effects to the target's effect receiver for the part that was hit.
 */
using UnityEngine;

public class ManagerEffects : MonoBehaviour {
    public static ManagerEffects I;

    void Awake() {
        I = this;
    }

    void OnEnable() {
        ManagerHits.CreateHit += OnHit;
    }

    /// <summary>
    /// The handler is removed on disable so the event stops calling a disabled or destroyed
    /// instance.
    /// </summary>
    void OnDisable() {
        ManagerHits.CreateHit -= OnHit;
    }

    /// <summary>
    /// Each lookup in the chain can end the call early. A missing subject, target, dealer,
    /// IReceiver or EffectReceiver, or a receiver that refuses effects, drops the hit without any
    /// effect.
    /// </summary>
    private void OnHit(HitInfo hit) {
        if (hit.Subject == null ||
            hit.Target == null) {
            return;
        }

        IEffectDealer dealer =
            hit.Subject.GetComponent<IEffectDealer>();
        if (dealer == null) {
            return;
        }

        IReceiver receiverTarget =
            hit.Target.GetComponent<IReceiver>();
        if (receiverTarget == null) {
            return;
        }

        IEffectReceiver effectReceiver = receiverTarget.EffectReceiver;
        if (effectReceiver == null ||
            !effectReceiver.CanTakeEffects) {
            return;
        }

        effectReceiver.SetEffects(
            dealer.Effects,
            hit.PartTarget
        );
    }

    public void AAAAAAAAAAAAAAAAAxd(IEffectDealer dealer,
        ref Vector3 point,
        ref Vector3 normal,
        GameObject subjectObj
    ) {
    }

    public void AAAAAAAAAAAAAAAAAxd(MyEffect[] effects,
        ref Vector3 point,
        ref Vector3 normal,
        GameObject subjectObj
    ) {
    }
}
