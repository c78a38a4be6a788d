/*
 * Static holder for a list of directory names and an index that starts at -1.
 */
using System.Collections.Generic;
using Dratavex;
using UnityEngine;

public static class SaveDataDirNames {
	
	static List<string> dirNames = new List<string>();
	static int currentIndex = -1;
}
