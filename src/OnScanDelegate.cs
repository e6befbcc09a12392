/// <summary>
/// Callback type receiving the AstarPath script, returning nothing.
/// </summary>
public delegate void OnScanDelegate(AstarPath script);
