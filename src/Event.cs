/// <summary>
/// The event definition for payment functions.
/// </summary>
[System.Serializable]
public delegate void PaymentEventHandlerFunction();

/// <summary>
/// The payment event definition that also carries the product identifier.
/// </summary>
[System.Serializable]
public delegate void PaymentProductEventHandlerFunction(string productId);
