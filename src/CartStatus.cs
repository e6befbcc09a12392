/// <summary>
/// Internal three-state availability; Available is 0, the default.
/// </summary>
internal enum CartStatus
{
	Available,
	NotAvailable,
	Waiting
}
