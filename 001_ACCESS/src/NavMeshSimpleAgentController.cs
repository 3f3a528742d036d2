/*
 * Drives a pooled unit along its targets with a NavMeshAgent and reports it through
 * ACCESS.Message. InitOrReinit runs at Start and on each later enable. It sets the first
 * destination, saves and jitters the agent's settings, and starts GoTo, AvoidanceCompensation and
 * Walk, plus LookingForProps for ground and fly units. GoTo steps through the targets and
 * deactivates the object after the last one. OnDisable then sends Target_Remove, restores the
 * saved settings and pushes the object back to DinamycsPoolManager. AvoidanceCompensation and
 * AwoidBull hand control to each other whenever the unit stops closing in on its destination.
 */
using UnityEngine;
using System.Collections;

public class NavMeshSimpleAgentController : MonoBehaviour
{
    public SimpleSpawner.PathSet.PathType unitType;
    public DataInfo.TargetInfo octreeInfo;
    public Transform[] targets;
    public GameObject prefab;

    private NavMeshAgent _agent;
    private int _currentTargetIndex = 0;

    public float propsGettingDistance = 3;
    private int _originalavoidancePriority;
    private float _originalRadius;
    private float _originalSpeed;
    /// <summary>
    /// The latest remaining distance sampled by AvoidanceCompensation.
    /// </summary>
    [HideInInspector] public float currentRemainingDistance;

    [HideInInspector]
    public Transform propsTransform;

    void Start()
    {
        // Настройки для управления в OcTree
        octreeInfo.transform = transform;

        _agent = GetComponent<NavMeshAgent>();
        propsTransform = transform.FindChild("resourceTarget");
        // Стартует 
        StartCoroutine("InitOrReinit");
    }

    IEnumerator InitOrReinit()
    {
        // A unit taken from the pool is enabled before the spawner hands it its path.
        yield return null;
        _agent.SetDestination(targets[0].position);
        // Saved before the random offsets below, so OnDisable restores the unit's own settings and a
        // unit reused from the pool does not drift.
        _originalavoidancePriority = _agent.avoidancePriority;
        _originalRadius = _agent.radius;
        _originalSpeed = _agent.speed;

        // в этом участке попробуем упорядочить передвижения, исключить задевания друг - друга
        _agent.speed += Random.Range(-0.1f, 0.1f);
        // Random.Range with ints excludes the upper bound, so the priority drops by 0 or 1, while
        // the speed shifts by up to 0.1 either way.
        _agent.avoidancePriority += Random.Range(-1, 1);
        _currentTargetIndex = 0;

        StartCoroutine("GoTo");
        yield return null;
        StartCoroutine("AvoidanceCompensation");

        StartCoroutine("Walk");

        // Only ground and fly units search for props; the other types only move and report.
        switch (octreeInfo.type)
        {
            case DataInfo.TargetTypeObject.none:
                {
                    break;
                }
            case DataInfo.TargetTypeObject.ground:
            case DataInfo.TargetTypeObject.fly:
                {
                    StartCoroutine("LookingForProps");
                    break;
                }
            case DataInfo.TargetTypeObject.buildingWithProps:
                {
                    break;
                }
            case DataInfo.TargetTypeObject.crystal:
                {
                    break;
                }
        }
    }

    void OnEnable()
    {
        // On the first enable Start has not yet run and _agent is null, so Start launches
        // InitOrReinit instead. Later enables, such as reuse from the pool, restart it here
        // because deactivation stopped every coroutine.
        if (_agent)
        {
            StartCoroutine("InitOrReinit");
        }
    }

    void OnDisable()
    {
        //Если очистка всех ресурсов то нужно отключить объекты
        if (propsTransform != null && propsTransform.childCount > 0)
        {
            // Destroy takes effect at the end of the frame, so removing children while iterating
            // over them does not disturb the loop.
            foreach (Transform item in propsTransform)
            {
                Destroy(item.gameObject);
            }
        }
        ACCESS.Message.Manager.MessageCall(this, DataInfo.TargetMessages.ToStringGetFast(DataInfo.TargetMsg.Target_Remove), octreeInfo);
        // Undoes the random offsets, the priority steps and any radius change from AwoidBull
        // before the object returns to the pool.
        _agent.radius = _originalRadius;
        _agent.avoidancePriority = _originalavoidancePriority;
        _agent.speed = _originalSpeed;
         DinamycsPoolManager.Push(prefab, gameObject);
    }

    /// <summary>
    /// Parents a prop to the resourceTarget child at its origin, looking the child up again if it
    /// was missing; without the child the prop stays where it is.
    /// </summary>
    void OnGetProps(CrystalPrefab prop)
    {
        if (propsTransform == null)
        {
            propsTransform = transform.FindChild("resourceTarget");
        }

        if (propsTransform)
        {
            prop.transform.parent = propsTransform;
            prop.transform.localPosition = Vector3.zero;
        }
    }


    IEnumerator Walk()
    {
        while (true)
        {
            // Sends the unit's octreeInfo, which holds its transform, every 0.2 to 0.3 seconds.
            ACCESS.Message.Manager.MessageCall(this, DataInfo.TargetMessages.ToStringGetFast(DataInfo.TargetMsg.Target_Move), octreeInfo);

            yield return new WaitForSeconds(Random.Range(0.2f,0.3f));
        }
    }

    IEnumerator LookingForProps()
    {
        // Answers arrive through OnUpdatePropsHandler. Each request asks for the nearest crystal
        // or prop building within propsGettingDistance of the unit.
        ACCESS.Message.Manager.MessageRegister(this, DataInfo.TargetMessages.ToStringGetFast(DataInfo.TargetMsg.Answer_Target_GetNearest), new ACCESS.Message.Manager.AllInOne<GameObject, DataInfo.TargetInfo>(OnUpdatePropsHandler));
        while (true)
        {
            ACCESS.Message.Manager.MessageCall(this, DataInfo.TargetMessages.ToStringGetFast(DataInfo.TargetMsg.Request_Target_GetNearest), new DataInfo.TargetRequestInfo() { requester = gameObject, aroundArea = propsGettingDistance, point = transform.position, targetType = new System.Collections.Generic.List<DataInfo.TargetTypeObject>() { DataInfo.TargetTypeObject.crystal, DataInfo.TargetTypeObject.buildingWithProps } });
            yield return new WaitForSeconds(Random.Range(0.2f,0.3f));
        }
    }

    void OnUpdatePropsHandler(GameObject requester, DataInfo.TargetInfo newTargetInfo)
    {
        if (newTargetInfo.transform == null)
        {
            return;
        }

        // Answers made for another requester are dropped.
        if (!requester.Equals(gameObject))
        {
            return;
        }
        if (Vector3.Distance(transform.position, newTargetInfo.transform.position) < propsGettingDistance)
        {
        }
    }


    void OnDrawGizmosSelected()
    {
    }

    IEnumerator GoTo()
    {
        while (true)
        {
            // Waits until the unit is within 1 unit of the current destination, checking every 0.1
            // to 0.15 seconds.
            while (Vector3.Distance(transform.position, _agent.destination) > 1)
            {
                yield return new WaitForSeconds(Random.Range(0.1f, 0.15f));
            }

            // The index is advanced before the check: with three targets, reaching the third makes
            // it 3, and deactivating the unit runs OnDisable.
            if (++_currentTargetIndex >= targets.Length)
            {
                gameObject.SetActive(false);
                yield break;
            }
            else
            {

                // A lower avoidancePriority is more important to a NavMeshAgent, so the unit gains
                // priority with each target it reaches.
                _agent.avoidancePriority--;
                // Both coroutines are stopped before the destination changes, because a new
                // destination can raise remainingDistance, which AvoidanceCompensation reads as
                // being blocked.
                StopCoroutine("AvoidanceCompensation");
                StopCoroutine("AwoidBull");
                yield return null;
                _agent.SetDestination(targets[_currentTargetIndex].position);

                yield return null;

                StartCoroutine("AvoidanceCompensation");
            }
        }
    }

    IEnumerator AvoidanceCompensation()
    {
        // Compares remainingDistance 0.2 to 0.25 seconds apart. An infinite or growing value means
        // the unit is not closing in, so AwoidBull takes over and later restarts this coroutine.
        _agent.radius = _originalRadius;
        while (true)
        {
            var lastDistance = _agent.remainingDistance;
            yield return new WaitForSeconds(Random.Range(0.2f,0.25f));

            currentRemainingDistance = _agent.remainingDistance;
            if (currentRemainingDistance == Mathf.Infinity || currentRemainingDistance > lastDistance)
            {
                StopCoroutine("AwoidBull");
                StartCoroutine("AwoidBull");
                yield break;
            }
        }
    }

    IEnumerator AwoidBull()
    {
        _agent.radius = _originalRadius;
        // The sidestep lasts until the unit gains one speed value of distance: a remaining
        // distance of 10 with speed 3.5 ends it at 6.5.
        float breakDistance = _agent.remainingDistance - _agent.speed;
        Vector3 direction = Vector3.right;
        NavMeshHit hitRight;
            // NavMeshAgent.Raycast returns true when the way to the point is blocked, so the first
            // clear side is taken, right before left; with both sides blocked it stays right.
            if (!_agent.Raycast(transform.TransformPoint(Vector3.right), out hitRight))
            {
                direction = Vector3.right;
            }
            else if (!_agent.Raycast(transform.TransformPoint(-Vector3.right), out hitRight))
            {
                direction = -Vector3.right;
            }

        while (_agent.remainingDistance > breakDistance)
        {
            // The radius shrinks by 0.5 per second, down to 0.1, while the unit drifts forward and
            // sideways at a quarter of its speed.
            _agent.radius = Mathf.Clamp(_agent.radius - Time.deltaTime * 0.5f, 0.1f, _originalRadius);

            yield return null;

            transform.Translate((Vector3.forward + direction) * _agent.speed * 0.25f * Time.deltaTime, Space.Self);
        }

        // The radius grows back at the same rate and is then set exactly to the saved value.
        while (_agent.radius < _originalRadius)
        {
            _agent.radius += Time.deltaTime * 0.5f;
            yield return null;
        }
        _agent.radius = _originalRadius;
        StartCoroutine("AvoidanceCompensation");
    }
}
