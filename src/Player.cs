/*
 * Gamepad-driven player. Update reads the stick and the A and X buttons of the gamepad numbered
 * PlayerNum; FixedUpdate turns the stored input into velocity, decays it, and turns the body to
 * face along the input or the motion. A FixedJoint2D holds a grabbed item, whose velocity and
 * rotation are also copied from the player each physics step. Input is read only between the
 * engine's GameStarted and GameEnding events, and the score is changed from outside through
 * AddScore.
 */
using UnityEngine;
using System.Collections;
using Actors;

public class Player : MonoBehaviour
{
    Rigidbody2D _RB2D;
    CircleCollider2D _CC2D;
    FixedJoint2D _FJ2D;
    Animator _Animator;

    public Transform RaycastStartPoint;

    public int PlayerNum;

    public float Speed;
    float _InputHorizontal;
    float _InputVertical;
    Vector2 _InputVector;
    /// <summary>
    /// False until the first GameStarted, so players cannot move, grab or attack during the
    /// countdown.
    /// </summary>
    bool canMove;

    /// <summary>
    /// Share of the velocity removed per second, applied as velocity times this value times
    /// deltaTime.
    /// </summary>
    public float DeccelerationAmplitude = 5;

    bool _GrabButtonPressed;
    public float _GrabButtonCoolDown = 0.2f;
    public float _GrabRayDistance = 1;
    public LayerMask WhatIsAnObject;
    RaycastHit2D _GrabRayHit;
    bool _GrabUnderCoolDown;
    public float DifferenceMaxBetweenAttachedObject = 0.02f;

    bool _AttackButtonPressed;
    bool _AttackButtonPressedLastFrame;
    public float _AttackButtonCoolDown = 0.2f;
    public float _AttackRayDistance = 1;
    public LayerMask WhatIsAPlayer;
    RaycastHit2D _AttackRayHit;
    Player _PlayerAttacked;
    bool _AttackUnderCoolDown;

    // Object grabbing
    public bool hasAnObjectInHands { get; private set; }
    public ObjectBase ObjectInHand { get; private set; }
    public int Score { get; private set; }

    #region Awake
    private void Awake()
    {
        _Animator = GetComponentInChildren<Animator>();

        _RB2D = GetComponent<Rigidbody2D>();
        _CC2D = GetComponent<CircleCollider2D>();
        _FJ2D = GetComponent<FixedJoint2D>();

        Game.Director.Engine.GameEnding += OnGameEnding;
        Game.Director.Engine.GameStarted += OnGameStarted;
    }
    #endregion

    #region Connecting Game events
    void OnGameStarted(object s, System.EventArgs e)
    {
        canMove = true;
    }
    void OnGameEnding(object sender, System.EventArgs e)
    {
        canMove = false;
        // Update no longer reads the stick, so the last input is cleared here.
        _InputHorizontal = 0;
        _InputVertical = 0;
        if (hasAnObjectInHands)
        {
            DropObject();
        }
    }
    #endregion

    #region Update

    void Update()
    {
        if (canMove)
        {
            #region Inputs
            // Axis names are built from the player number: with PlayerNum 2 the X axis is read
            // from "Gamepad 2 Joystick Left X", which must exist in the input settings.
            _InputHorizontal = Input.GetAxis("Gamepad " + PlayerNum + " Joystick Left X");
            _InputVertical = Input.GetAxis("Gamepad " + PlayerNum + " Joystick Left Y");

            if (Input.GetButtonDown("Gamepad " + PlayerNum + " Button A") && !_GrabUnderCoolDown)
            {
                // The cooldown starts whatever the press does, blocking A for _GrabButtonCoolDown
                // seconds.
                StartCoroutine(GrabCoolDown()); 
                if (hasAnObjectInHands)
                {
                    DropObject();
                }
                else
                {
                    GrabObject();
                }
            }

            if (Input.GetButtonDown("Gamepad " + PlayerNum + " Button X") && !_AttackUnderCoolDown)
            {
                StartCoroutine(AttackCoolDown());
                // The attack only happens with empty hands, though the cooldown starts either way.
                if (!hasAnObjectInHands)
                {
                    Attack();
                }
            }
            #endregion
        }
        // This runs even while input is off, so the walking flag follows any remaining motion.
        if (_RB2D.velocity.magnitude > 0)
        { 
        _Animator.SetBool("Walking", true);
        }
        else { _Animator.SetBool("Walking", false); }
    }

    void FixedUpdate()
    {


        #region Movement calculation
        _InputVector = _InputVertical * Vector2.up + _InputHorizontal * Vector2.right; // Simple linear inputs
        // Normalizing gives full Speed for any stick deflection, diagonals included; a zero vector
        // stays zero.
        _InputVector = _InputVector.normalized;

        if (_InputVector.magnitude > 0)  // No idle acceleration or movement
        {
            // Input replaces the velocity outright, so there is no acceleration phase.
            _RB2D.velocity = _InputVector * Speed;
        }

        // Deceleration
        _RB2D.velocity = _RB2D.velocity - (_RB2D.velocity * DeccelerationAmplitude * Time.deltaTime);
        // Controlled stop
        if(_RB2D.velocity.magnitude < 0.01f)
        {
            // With DeccelerationAmplitude 5 and a 0.02 s step, each step keeps 90% of the speed;
            // below 0.01 the speed is zeroed so the decay does not trail on.
            _RB2D.velocity = _RB2D.velocity * 0;
        }

        // rotation
        if (_InputVector.magnitude > 0)
        {
            // Atan2(-x, y) measures the angle from up, so the body's up axis points along the
            // input: input (1,0) gives -90 degrees.
            _RB2D.rotation = Mathf.Atan2(- _InputVector.x, _InputVector.y) * Mathf.Rad2Deg;
        }
        else if(_RB2D.velocity.magnitude > 0.5f)
        {
            // Without input, facing follows the velocity only above 0.5, so the body does not spin
            // while a slow drift dies out.
            _RB2D.rotation = Mathf.Atan2(-_RB2D.velocity.x, _RB2D.velocity.y) * Mathf.Rad2Deg;
        }

        if (hasAnObjectInHands)
        {
            // The player's motion is copied onto the item each step, alongside the joint.
            ObjectInHand.DefineVelocity(_RB2D.velocity);
            ObjectInHand.DefineRotation(_RB2D.rotation);

        }

        #endregion

    }
    #endregion

    #region Grab
    void GrabObject()
    {

        // The ray starts at RaycastStartPoint, runs along the facing direction and only hits
        // colliders on WhatIsAnObject layers.
        _GrabRayHit = Physics2D.Raycast(RaycastStartPoint.position, transform.up, _GrabRayDistance, WhatIsAnObject);
        if(_GrabRayHit)
        {

            // The hit transform is expected to carry an ObjectBase.
            ObjectInHand = _GrabRayHit.transform.GetComponent<ObjectBase>();
            if (ObjectInHand.CanBeGrabbed())
            {
                ObjectInHand.HasBeenGrabbed();
                hasAnObjectInHands = true;
                _FJ2D.enabled = true;
                // The joint pins the item's body, taken from the ray hit, to the player.
                _FJ2D.connectedBody = _GrabRayHit.rigidbody;
                // The connected anchor is the player's position in the item's space, so the item
                // stays at the spot it was grabbed.
                _FJ2D.connectedAnchor = _GrabRayHit.transform.InverseTransformPoint(transform.position);
                // The "Compteur" animator flag is set here and cleared in DropObject.
                _Animator.SetBool("Compteur", true);
            }
        }
    }
    /// <summary>
    /// Needs an item in hand: it calls HasBeenDropped on ObjectInHand, which starts the item's
    /// slowdown, then clears the reference. Callers check hasAnObjectInHands first.
    /// </summary>
    public void DropObject()
    {

        _FJ2D.connectedBody = null;
        _FJ2D.enabled = false;
        hasAnObjectInHands = false;
        ObjectInHand.HasBeenDropped();
        ObjectInHand = null;
        _Animator.SetBool("Compteur", false);
    }
    /// <summary>
    /// Keeps the grab button blocked for _GrabButtonCoolDown seconds.
    /// </summary>
    IEnumerator GrabCoolDown()
    {
        _GrabUnderCoolDown = true;
        yield return new WaitForSeconds(_GrabButtonCoolDown);
        _GrabUnderCoolDown = false;
    }

    #endregion

    #region Attack

    public void Attack()
    {
        // Same ray as grabbing but tested against player layers; a player hit while holding an
        // item is made to drop it.
        _AttackRayHit = Physics2D.Raycast(RaycastStartPoint.position, transform.up, _AttackRayDistance, WhatIsAPlayer);
        if (_AttackRayHit)
        {
            _PlayerAttacked = _AttackRayHit.transform.GetComponent<Player>();
            if (_PlayerAttacked.hasAnObjectInHands)
            {
                _PlayerAttacked.DropObject();
            }
        }
    }
    IEnumerator AttackCoolDown()
    {
        _AttackUnderCoolDown = true;
        yield return new WaitForSeconds(_AttackButtonCoolDown);
        _AttackUnderCoolDown = false;
    }

    #endregion

    #region Score

    /// <summary>
    /// Penalties pass negative values, so the score can fall below zero.
    /// </summary>
    public void AddScore(int toadd)
    {
        Score += toadd;
    }

    #endregion

}
