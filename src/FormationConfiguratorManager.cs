/*
 * Looks up a GameObject's configurator through NetEntitySystem and returns it as a
 * FormationPropertyConfigurator, or null when it is another type.
 */
using UnityEngine;

public class FormationConfiguratorManager {
	public static FormationConfiguratorManager Singleton = new FormationConfiguratorManager();
	public FormationConfiguratorManager () {
	}
	
	public FormationPropertyConfigurator GetConfigurator(GameObject go)
	{
		IPropertyConfigurator config = NetEntitySystem.Singleton.GetConfigurator(go);
		return config as FormationPropertyConfigurator;
	}
	
}
