/*
 * Gives a NavMesh agent simple idle behaviour. Update counts down a random delay and then wanders
 * to a random reachable point, walks to a nearby interactable to pick it up or trigger it, or
 * drops what it carries. The pendingAction flag acts as the shared lock: each action coroutine
 * clears it on start and sets it again on finish, and FixedUpdate scans for the player only while
 * it is set. Near the player the NPC stops choosing actions, turns toward them and drops a held
 * object after six seconds. FollowPlayer and UnfollowPlayer toggle a mode that skips all of this
 * and repaths to the player instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class NPC : MonoBehaviour
{
    [Header("SETTINGS")]
    [SerializeField] float rotationSpeed = 8f;
    [SerializeField] float wanderingRadius = 5f;
    [SerializeField] float lookingRadius = 2f;
    [SerializeField] float scaleThresold = 0.15f;
    [SerializeField] float actionDelay = 10f;

    [SerializeField] LayerMask detectableLayerMask;
    [SerializeField] LayerMask playerLayerMask;

    [Header("DEBUG")]
    [SerializeField] bool drawGizmos = false;

    /// <summary>
    /// True while the NPC is idle between actions; the two action coroutines clear it for their
    /// duration, which keeps Update from starting a second action and FixedUpdate from scanning for
    /// the player.
    /// </summary>
    [SerializeField] public bool pendingAction = true;

    [SerializeField] List<Interactable> closeInteractableList;
    private Vector3 nextDestination;
    [SerializeField] float timer = 0;
    bool rotating;
    [SerializeField] bool followPlayer = false;
    Interactable previousInteractable = null;

    public Interactable holdingInteractable;
    public bool nearPlayer = false;
    public Transform playerTransform;

    public Animator heartAnimator;

    NavMeshAgent navAgent;
    Animator animator;

    float releaseOnPlayerTimer;
    public CustomSound beFriendSound;

    void Start()
    {
        Init();
    }

    void Update()
    {
        // Runs before the follow check, so the walk animation also tracks movement while
        // following.
        animator.SetBool("isMoving", navAgent.velocity.magnitude != 0);

        if (followPlayer)
            return;

        if (pendingAction && !nearPlayer)
        {
            timer += Time.deltaTime;

            if (timer > actionDelay)
            {
                timer = 0;
                // Range with int bounds excludes the maximum, so roll is 0 to 20, and 11 of the 21
                // values (10 to 20) lead to the interactable branch.
                int roll = Random.Range(0, 21);
                navAgent.isStopped = false;
                if (roll >= 10)
                {
                    DetectInteractableInRadius();
                    // With no interactable in reach and nothing held, neither branch runs and this
                    // tick only re-rolls the delay.
                    if (closeInteractableList.Count != 0 && holdingInteractable == null)
                    {
                        StartCoroutine(ChooseRandomInteractableAndGo());
                    }
                    else if (holdingInteractable != null )
                    {
                        if(Random.Range(0, 21) >= 10)
                        {
                            holdingInteractable.GetComponent<Pickable>().PlantNPC(transform);
                            holdingInteractable = null;
                            pendingAction = true;
                        }
                        else
                        {
                            StartCoroutine(Wander());
                        }
                    }
                }
                else
                {
                    StartCoroutine(Wander());
                }
                // Later delays come from 2 to 8 seconds, shorter than the 2 to 10 used at start.
                actionDelay = Random.Range(2f, 8f);
            }
        }
        else if(pendingAction && nearPlayer)
        {
            Quaternion wantedRot = Quaternion.LookRotation(playerTransform.position - transform.position, Vector3.up);
            // Turns by a fixed factor of deltaTime * 8 per frame, independent of rotationSpeed.
            transform.rotation = Quaternion.Lerp(transform.rotation, wantedRot, Time.deltaTime * 8);
            if (holdingInteractable)
            {
                releaseOnPlayerTimer += Time.deltaTime;
                // The timer is reset only after a drop, so time spent near the player adds up
                // across separate approaches.
                if(releaseOnPlayerTimer >= 6)
                {
                    holdingInteractable.GetComponent<Pickable>().PlantNPC(transform);
                    holdingInteractable = null;
                    pendingAction = true;
                    releaseOnPlayerTimer = 0;
                }
            }
        }
    }
    void FixedUpdate()
    {
        if (followPlayer)
            return;

        if (pendingAction)
        {
            // Checked only between actions; while walking, nearPlayer keeps whatever the last scan
            // found.
            DetectPlayerInRadius();
        }
    }

    void Init()
    {
        // With scaleThresold 0.15 the uniform scale lands between 0.85 and 1.15.
        float randomChange = Random.Range(-scaleThresold, scaleThresold);
        transform.localScale = Vector3.one + new Vector3(randomChange, randomChange, randomChange);
        navAgent = GetComponent<NavMeshAgent>();
        animator = GetComponentInChildren<Animator>();
        actionDelay = Random.Range(2f, 10f);
    }

    IEnumerator LookAtDestination(Vector3 destinationPos)
    {
        rotating = true;
        var q = Quaternion.LookRotation(destinationPos - transform.position, Vector3.up);

        // Slerps a fraction of the remaining angle each frame and snaps to the target once within
        // 5 degrees.
        while (Quaternion.Angle(q,transform.localRotation) >= 5)
        {
            transform.rotation = Quaternion.Slerp(transform.localRotation, q, Time.fixedDeltaTime * rotationSpeed);
            yield return new WaitForEndOfFrame();
        }
        transform.rotation = q;
        rotating = false;
    }

    IEnumerator Wander()
    {
        pendingAction = false;
        Vector3 destination = PickARandomDestination();
        transform.rotation = Quaternion.LookRotation(destination - transform.position, Vector3.up);
        navAgent.SetDestination(destination);
        // The short wait gives the agent time to compute the path before hasPath and
        // remainingDistance are tested.
        yield return new WaitForSeconds(0.1f);
        // Ends on arrival within stoppingDistance, or as soon as the agent has no path.
        while (navAgent.hasPath && navAgent.remainingDistance >= navAgent.stoppingDistance)
        {
            yield return new WaitForEndOfFrame();
        }
        navAgent.isStopped = true;
        pendingAction = true;
    }

    Vector3 PickARandomDestination()
    {
        NavMeshHit navMeshHit;

        // A random point within wanderingRadius of the NPC is snapped to the nearest NavMesh point
        // no more than wanderingRadius away.
        NavMesh.SamplePosition(Random.insideUnitSphere * wanderingRadius + transform.position, out navMeshHit, wanderingRadius, 1);
        return navMeshHit.position;
    }

    public void Die()
    {
        if (holdingInteractable)
            holdingInteractable.GetComponent<Pickable>().PlantNPC(transform);
        // Destroy(this) removes only this component; the GameObject, its agent and its animator
        // stay.
        Destroy(this);
    }

    void DetectPlayerInRadius()
    {
        // While the player is near, the radius grows by 5, so with lookingRadius 2 the player is
        // noticed at 2 units but only lost beyond 7.
        Collider[] colliders = Physics.OverlapSphere(transform.position, nearPlayer ? lookingRadius + 5 : lookingRadius, (int)playerLayerMask /* LayerMask not passed as parameter because it's buggy */ );

        foreach (var col in colliders)
        {
            var player = col.GetComponent<Character.CharacterController>();
            if (player)
            {
                nearPlayer = true;
                playerTransform = player.transform;
            }
        }

        // nearPlayer is cleared only when the sphere finds no collider at all in playerLayerMask.
        if(colliders.Length == 0)
        {
            nearPlayer = false;
            playerTransform = null;
        }
    }

    void DetectInteractableInRadius()
    {
        closeInteractableList.Clear();

        Collider[] colliders = Physics.OverlapSphere(transform.position, wanderingRadius, (int)detectableLayerMask /* LayerMask not passed as parameter because it's buggy */ );

        foreach (var col in colliders)
        {
            var inter = col.GetComponent<Interactable>();
            // Several colliders on one object return the same component, so this check keeps each
            // interactable once.
            if (!closeInteractableList.Contains(inter))
            {
                closeInteractableList.Add(inter);
            }
        }
    }

    IEnumerator ChooseRandomInteractableAndGo()
    {
        pendingAction = false;
        Interactable targetInteractable = closeInteractableList[Random.Range(0, closeInteractableList.Count)];

        // Picking the interactable visited last triggers it from where the NPC stands instead of
        // walking there again.
        if (targetInteractable == previousInteractable)
        {
            targetInteractable.TriggerA();
            pendingAction = true;
            yield break;
        }

        Quaternion wantedRot = Quaternion.LookRotation(targetInteractable.transform.position - transform.position, Vector3.up);
        transform.rotation = wantedRot;
        navAgent.SetDestination(targetInteractable.transform.position);
        yield return new WaitForSeconds(0.1f);
        // Adds the target's own npcStoppingDistance to the agent's stopping distance, so each
        // interactable sets how close the NPC stops.
        while (navAgent.remainingDistance > navAgent.stoppingDistance + targetInteractable.npcStoppingDistance)
        {
            yield return new WaitForEndOfFrame();
        }
        navAgent.isStopped = true;

        yield return new WaitForSeconds(Random.Range(1f, 3f));
        if (targetInteractable.canBePickedUp)
        {
            targetInteractable.GetComponent<Pickable>().PickUpNPC(transform);
            holdingInteractable = targetInteractable;
        }
        else
        {
            // Values run 0 to 19 and only 11 to 19 trigger X, so X has 9 chances in 20 and A has
            // 11.
            int randomAction = Random.Range(0, 20);
            if (randomAction > 10)
            {
                targetInteractable.TriggerX();
            }
            else
                targetInteractable.TriggerA();
        }
        pendingAction = true;
        previousInteractable = targetInteractable;
    }

    public void FollowPlayer()
    {
        if(followPlayer)
        {
            UnfollowPlayer();
            return;
        }

        heartAnimator.Play("Befriend");
        AudioManager.Instance.PlaySound(beFriendSound);

        var canvasInteractable = GetComponentInChildren<Interactable>();
        canvasInteractable.aActionName = "Goodbye";
        // The 2-second lock keeps trigger entries from showing the panel again, and the panel
        // itself hides after 0.25 seconds.
        canvasInteractable.LockInputs(2);
        canvasInteractable.HidePanelWithDelay(0.25f);
        
        followPlayer = true;
        // Cancels any running wander or fetch, whose endings would otherwise stop the agent or set
        // pendingAction while following.
        StopAllCoroutines();
        navAgent.isStopped = false;
        navAgent.stoppingDistance = 1.5f;
        StartCoroutine(FollowPlayerCoroutine());
    }

    IEnumerator FollowPlayerCoroutine()
    {
        while (followPlayer)
        {
            // The player position is re-sent every 0.3 seconds rather than every frame.
            yield return new WaitForSeconds(0.3f);
            navAgent.SetDestination(Character.CharacterController.Instance.transform.position);
        }
    }

    public void UnfollowPlayer()
    {
        var canvasInteractable = GetComponentInChildren<Interactable>();
        canvasInteractable.aActionName = "Befriend";
        canvasInteractable.LockInputs(2);
        canvasInteractable.HidePanelWithDelay(0.25f);
        followPlayer = false;
        navAgent.stoppingDistance = 0;
        navAgent.isStopped = true;
        // This also ends any wander or fetch coroutine, so pendingAction is set again here for
        // the next action.
        StopAllCoroutines();
        pendingAction = true;
    }
}
