using UnityEngine;

/// <summary>
/// Adds nothing, like iOSSocialShare.
/// </summary>
public class AndroidPaymentManager : PaymentManagerBase {

}
