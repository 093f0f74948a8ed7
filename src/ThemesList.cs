/*
 * Theme indices that one skin may choose from, set in the Inspector.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ThemesList
{
	public List<int> themesIds = new List<int>();
}
