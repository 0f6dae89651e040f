/*
 * Plain data holders: each PathMonos pairs a path with a flag and a list of strings, and
 * PathMonoSummary collects them.
 */
using UnityEngine;
using System.Collections.Generic;

public class PathMonos {

	public string path;

	public bool containMiss;

	public List<string> monos = new List<string>();

}

public class PathMonoSummary {

	public string onlineDisplay = "http://www.jsoneditoronline.org/";
	
	public List<PathMonos> items = new List<PathMonos>();


}
