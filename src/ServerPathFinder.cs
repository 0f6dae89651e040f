/*
 * Drives a PathFindController built around this object's NavMeshAgent. Update advances movement
 * each frame unless a NavMeshObstacle has been assigned, and the public methods set a target, set
 * a chase target, query movement or cancel it.
 */
using UnityEngine;

public class ServerPathFinder : MonoBehaviour
{
    public UnityEngine.NavMeshObstacle TheNavObstacle { get; set; }
    public PathFindController _pfController;
    private UnityEngine.NavMeshAgent TheNavAgent;
    private void Awake()
    {
        TheNavAgent = GetComponent(typeof(UnityEngine.NavMeshAgent)) as UnityEngine.NavMeshAgent;
        _pfController = new PathFindController(gameObject, TheNavAgent);
    }
    private void Update()
    {
        if (_pfController == null) return;
        if (TheNavObstacle == null)
        {
            _pfController.UpdateMovment();
        }
    }

    public void UpdateTargetPosition(Vector3 pos)
    {
        _pfController.UpdateTarget(pos);
    }

    public bool IsMoving()
    {
        return _pfController.IsMoving;
    }

    public void SetChasingTarget(GameObject go)
    {
        _pfController.ChasingTarget = go;
    }

    public void CancelCurrentMovement()
    {
        // Cancelling makes the current position both the target and the cached position, and
        // clears the chase target, before path finding is stopped.
        _pfController.CurrentTarget = this.transform.position;
        _pfController.CachePosition(this.transform.position);
        _pfController.ChasingTarget = null;

        _pfController.StopPathFind();
    }
}
