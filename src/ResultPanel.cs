/// <summary>
/// The event definition for a completed result panel.
/// </summary>
public delegate void OnResultPanelCompletedEvent();
