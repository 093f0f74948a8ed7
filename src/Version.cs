/*
 * Exposes the bundle version string and a build number parsed from a constant.
 */
using UnityEngine;

public static class Version 
{
	public static readonly string BundleVersion = "1.0.3";

	public static int BuildNumber
	{
		get
		{
			int outInt;
			bool success = int.TryParse("1649", out outInt);
			if(!success)
			{
				// If the constant does not parse, the build number becomes int.MaxValue.
				outInt = int.MaxValue;
			}
			return outInt;
		}
	}
}
