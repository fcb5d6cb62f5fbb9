using UnityEngine;

/// <summary>
/// The payment module that GameManager adds; a platform subclass reaches the store.
/// </summary>
public class PaymentManagerBase : MonoBehaviour {

}
