/*
 * Client component for an army that holds a rotation toggle, enabled on Start, and can move the
 * camera to another unit. SwitchCameraTarget asks ClientManager for the next target id and
 * resolves it through NetEntitySystem. A non-static formation target becomes the only formation
 * under control before the top-down or third-person camera is pointed at it.
 */
using uLink;
using UnityEngine;

public class ArmyClientLogic : uLink.MonoBehaviour
{		
	public bool IsUnitRotationEnabled { get; set; }

    void Awake()
    {
		
    }	
	
	void Start()
	{
        IsUnitRotationEnabled = true;
	}

    void SwitchCameraTarget(bool forward)
    {
        int cameraTargetId = ClientManager.Singleton.GetNextCameraTarget(forward);
        NetObjectInfo targetNOI = NetEntitySystem.Singleton.GetNetEntityInfo(cameraTargetId);
        if(targetNOI == null)
            return;

        FormationPropertyConfigurator fpc = targetNOI.TheConfigurator as FormationPropertyConfigurator;
        if(fpc != null)
        {
            // A static formation is skipped entirely: neither control nor the camera changes.
            if(fpc.IsStaticFormation)
                return;

            ClientManager.Singleton.ClearFormationInControlList();
            ClientManager.Singleton.AddFormationInControl(fpc.TheFormation);
        }

        if(TopDownCamera.UseTopDown)
            ClientCameraUI.Singleton.SetTopDownCamera(cameraTargetId);
        else
            ClientCameraUI.Singleton.SetThirdPersonCamera(cameraTargetId);
    }
}
// vim: set shiftwidth=4 tabstop=4:
