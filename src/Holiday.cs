/*
 * Flags enum: bit values 1 and 2 combine, both together being 3.
 */
using System;

[Flags]
public enum Holiday
{
	Halloween = 1,
	Christmas = 2
}
