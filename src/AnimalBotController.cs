/*
 * Drives one spawned animal or fish. Each in-game frame it moves the body along its facing at a
 * speed set by its state, and rolls for a new random state about every two seconds. It chases,
 * attacks or flees the player according to its aggressiveness, and removes itself when it strays
 * too far, sinks too low while chasing, or stays inside a border trigger. GetHit lowers
 * healthCurrent; Update then calls Death once for score, XP and loot, and DelayedDestroy removes
 * the body ten seconds later. Every removal path first deletes the object from its spawn point's
 * list and the shared SpawnAnimalBot.Bots list.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AnimalBotController : MonoBehaviour
{
	[Header("Base")]
	public bool isAnimation;

	/// <summary>
	/// Points added both to the game score and to player XP when the bot dies.
	/// </summary>
	public int scores = 50;
	/// <summary>
	/// Non-fish bots farther than this from the player despawn; fish use a fixed 180 instead.
	/// </summary>
	public float farDistance = 120;
	public bool isAlive = true;
    public GameObject animationObject;
    public BotState state;
	public bool isFish;
	public bool isAggresiveFish;


	public float distToFollow = 60;
	public float distToAttack = 5;
	public float moveSpeed = 1;
	public int healthCurrent;
	public int healthMax = 10;
	public int damage = 1;
	public float attackTime = 1;
	public GameObject attackingPlace;

	/// <summary>
	/// Calm bots wander, Aggressive ones chase and attack inside distToFollow, and Defends ones
	/// turn away and flee inside it.
	/// </summary>
	public BotAggressiveness isAggressive = BotAggressiveness.Calm;
	public float aggressiveDistanceFromSP = 70f;
	/// <summary>
	/// Seconds the body stays after death before DelayedDestroy removes it.
	/// </summary>
	float _deadTimer = 10;

	public SpawnAnimalBot parentSpawnPoint;

	Transform _playerTrf;
	/// <summary>
	/// Last stored facing; bounces and chasing write it, and later rotations keep only its yaw.
	/// </summary>
	Quaternion _heading;
	public bool hasSound;
	AudioSource sound;
	public AudioClip soundAttack;
	public AudioClip soundGetHit;
	public AudioClip soundDeath;
	bool canAttack = true;

	/// <summary>
	/// Base speed that Update multiplies by 4.5 for Run and 2.5 for Walk; it starts at 0 and is set
	/// from moveSpeed by the distance checks, so nothing moves until those checks have run once.
	/// </summary>
	float _runSpeed;
	/// <summary>
	/// Yaw rate in degrees per second, rolled by ChangeState (within ±45 for Walk, ±65 for Run) and
	/// zeroed when the bot bounces off something.
	/// </summary>
	float _turnSpeed;
	/// <summary>
	/// Animator Speed value: half the state's enum integer, so it grows with the enum order.
	/// </summary>
	float _speedAnimParam { get { return (int)state / 2f; } }
	[HideInInspector] public float currentDistance;
	[HideInInspector] public float currentDistanceFromSP;
	Animator _animator;
	Animation _animation;
	/// <summary>
	/// Seconds until the next attack may land; it only counts down while the bot is chasing.
	/// </summary>
	public float attackTimer;
	float pauseTimer;
	/// <summary>
	/// Collects unpaused time toward the next random state roll.
	/// </summary>
	float stateTimer;

	[HideInInspector]
	public float waterHeight;

	float borderTimer;
    
    Rigidbody _rb;

    void Awake()
    {
		// Awake reads GameController.Instance, so that singleton must already exist when the bot
		// is created.
		_playerTrf = GameController.Instance.pltr;
        healthCurrent = healthMax;

        _rb = GetComponent<Rigidbody>();

		// Only the chosen animation component is fetched: the legacy Animation is driven by clip
		// names through CrossFade, otherwise an Animator is driven by State, Speed and Randomizer;
		// the other stays null.
		if (isAnimation)
		{
			_animation = animationObject.GetComponent<Animation>();
		}
		else
		{
			_animator = animationObject.GetComponent<Animator>();
		}

    	sound = GetComponent<AudioSource>();
		// hasSound can be set by this line but is never cleared here, so an Inspector value of
		// true stays true; soundGetHit is not checked, and PlaySound skips a missing clip.
		if(soundAttack != null && soundDeath != null)hasSound = true;
    }
    
    /// <summary>
    /// Sets Walk without going through ChangeState, so _turnSpeed is not rolled and the bot walks
    /// straight until the first random pick; fish get no animation call here.
    /// </summary>
    void OnEnable()
    {
        state = BotState.Walk;

        // The else below pairs with if (isAnimation), so a non-fish uses the Animator only when
        // isAnimation is false.
        if(!isFish)
            if (isAnimation)
            {
                _animation.CrossFade("Walk");
            }
        else
        {
            _animator.SetInteger("State", (int)state);
            _animator.SetFloat("Speed",_speedAnimParam);
        }
    }

    /// <summary>
    /// Sets the state and plays the matching clip or Animator values for non-fish; fish only get a
    /// new turn rate. Idle and Attack leave _turnSpeed as it was, and Update does not translate
    /// bots in those two states.
    /// </summary>
    void ChangeState(BotState a)
    {
        state = a;
		if (state == BotState.Idle)
		{
            if (!isFish)
            {
                if (isAnimation)
                {
                    _animation.CrossFade("Idle");
                }
                else
                {
                    _animator.SetInteger("State", (int)state);
                    _animator.SetFloat("Speed", _speedAnimParam);
                    _animator.SetFloat("Randomizer", Random.Range(0f, 1f));
                }
            }
        }
		else if (state == BotState.Run)
		{
            if (!isFish)
            {
                if (isAnimation)
                {
                    _animation.CrossFade("Run");
                }
                else
                {
                    _animator.SetInteger("State", (int)state);
                    _animator.SetFloat("Speed", _speedAnimParam);
				}
			}
			_turnSpeed = Random.Range(-65f, 65f);
		}
		else if (state == BotState.Walk)
		{
            if (!isFish)
            {
                if (isAnimation)
                {
                    _animation.CrossFade("Walk");
                }
                else
                {
                    _animator.SetInteger("State", (int)state);
                    _animator.SetFloat("Speed", _speedAnimParam);
				}
			}
			_turnSpeed = Random.Range(-45f, 45f);
		}
		else if (state == BotState.Attack && !isFish)
		{
			if (isAnimation)
			{
                _animation.CrossFade("Attack");
            }
            else
            {
                _animator.SetInteger("State", (int)state);
				_animator.SetFloat("Randomizer", Random.Range(0f, 1f));
			}
		}
    }
    
    /// <summary>
    /// All behaviour runs only while the game state is InGame; otherwise no timer here advances.
    /// </summary>
    void Update()
    {
        if(GameController.Instance.playerData.gameState == GameState.InGame)
        {
            if (isAlive)
            {
                if (healthCurrent > 0)
                {
                    // A positive value adds this frame's time and anything else stays 0, so the
                    // count only runs after a trigger entry has nudged it above zero.
                    borderTimer = borderTimer > 0f ? borderTimer + Time.deltaTime : 0f;
                    if (borderTimer > 3f)
                    {
                        if (parentSpawnPoint != null) parentSpawnPoint.bots.Remove(gameObject);
                        if (SpawnAnimalBot.Bots.Contains(gameObject)) SpawnAnimalBot.Bots.Remove(gameObject);
                        // Destroy takes effect at the end of the frame, so the rest of this Update
                        // still runs on the removed bot.
                        Destroy(gameObject);
                    }

					if(parentSpawnPoint)
						currentDistanceFromSP = Vector3.Distance(parentSpawnPoint.transform.position, transform.position);
					
					// Run and Walk turn by _turnSpeed per second and step forward, with pitch and
					// roll zeroed. With moveSpeed 1 a run covers 4.5 units per second and a walk
					// 2.5. This runs even during a pause, so a bounced bot keeps going straight
					// along its flipped heading.
					if (state == BotState.Run)
                    {
                        transform.rotation = Quaternion.Euler(new Vector3(0, transform.rotation.eulerAngles.y + _turnSpeed * Time.deltaTime, 0));
						transform.position += transform.forward * (_runSpeed * 4.5f) * Time.deltaTime;//s = v*t 
					}
                    else if (state == BotState.Walk)
                    {
                        transform.rotation = Quaternion.Euler(new Vector3(0, transform.rotation.eulerAngles.y + _turnSpeed * Time.deltaTime, 0));
						transform.position += transform.forward * (_runSpeed * 2.5f) * Time.deltaTime;
                    }

                    // pauseTimer is the 3-second pause set after bouncing off a border or obstacle;
                    // random state picks and player tracking are skipped until it reaches exactly
                    // 0.
                    pauseTimer = pauseTimer - Time.deltaTime;
                    if (pauseTimer <= 0) pauseTimer = 0;
                    if (pauseTimer == 0)
                    {
                        stateTimer += Time.deltaTime;
                        if (stateTimer > 2)
                        {
                            stateTimer = 0;
                            // The draw is 0 to 9: 1 asks for Idle (Walk for either fish kind), 2
                            // for Run, 3 for Walk, and the other seven values keep the current
                            // state.
                            int draw = Random.Range(0, 10);
                            if (draw == 1)
                            {
                                ChangeState((isFish||isAggresiveFish) ? BotState.Walk : BotState.Idle);
                            }
                            else if (draw == 2)
                            {
                                ChangeState(BotState.Run);
                            }
                            else if (draw == 3)
                            {
                                ChangeState(BotState.Walk);
                            }
                        }

                        if (!isFish)
                        {
                            // Distance is measured from the attackingPlace object, not the body,
                            // so the follow, attack and despawn ranges are relative to that point.
                            currentDistance = Vector3.Distance(GameController.Instance.pltr.position, attackingPlace.transform.position);
                            if (currentDistance > farDistance)
                            {
                                if (parentSpawnPoint != null)
                                {
                                    parentSpawnPoint.bots.Remove(gameObject);
                                }

                                if (SpawnAnimalBot.Bots.Contains(gameObject)) SpawnAnimalBot.Bots.Remove(gameObject);

                                Destroy(gameObject);
                            }

                            // An aggressive bot starts from its stored yaw, turns toward the
                            // player, and then keeps only the yaw so the model stays upright.
                            if (currentDistance < distToFollow && isAggressive == BotAggressiveness.Aggressive)
                            {
                                _runSpeed = moveSpeed;
                                transform.rotation = Quaternion.Euler(new Vector3(0, _heading.eulerAngles.y, 0));
                                // An aggressive fish that is more than 1 unit above or below the
                                // player and farther than 4 away only gets a vertical force toward
                                // the player's height and keeps its old heading; once roughly
                                // level, it turns toward the player.
                                if (isAggresiveFish)
                                {
                                    if (Mathf.Abs(transform.position.y - _playerTrf.position.y) > 1f)
                                    {
                                        if (currentDistance > 4f)
                                        {
                                            if (transform.position.y > _playerTrf.position.y - 0.5f)
                                            {
                                                _rb.AddForce(new Vector3(0f, -100 * Time.deltaTime, 0f));
                                            }
                                            else
                                            {
                                                _rb.AddForce(new Vector3(0f, 100 * Time.deltaTime, 0f));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (currentDistance > 4f)
                                        {
                                            transform.rotation = Quaternion.LookRotation(GameController.Instance.pltr.position - transform.position, Vector3.up);
                                        }
                                    }
                                }
                                else
                                {
                                    transform.rotation = Quaternion.LookRotation(GameController.Instance.pltr.position - transform.position, Vector3.up);
                                }

                                _heading = transform.rotation;
                                transform.rotation = Quaternion.Euler(new Vector3(0, _heading.eulerAngles.y, 0));

                                // The timer is clamped at 0 and an attack is allowed only at
                                // exactly 0, so with attackTime 1 the bot strikes at most about
                                // once a second while in range.
                                attackTimer = attackTimer > 0 ? attackTimer - Time.deltaTime : 0;
                                canAttack = attackTimer == 0;

                                if (canAttack)
                                {
                                    if (currentDistance < distToAttack)
                                    {
                                        PlaySound(soundAttack);
                                        ChangeState(BotState.Attack);
                                        canAttack = false;
                                        attackTimer = attackTime;
                                        // Half the damage: damage 1 deals 0.5 and damage 3 deals 1.5.
                                        GameController.Instance.playerData.ChangeHealth(-damage / 2f);
                                    }
                                    else if (state == BotState.Attack || state == BotState.Idle)
                                    {
                                        ChangeState(BotState.Walk);
                                    }
                                }

                                // Only while chasing, a bot that is not an aggressive fish is
                                // removed once it drops below y = -2.5.
                                if (!isFish && !isAggresiveFish)
                                {
                                    if (transform.position.y < -2.5f)
                                    {
                                        if (parentSpawnPoint != null) parentSpawnPoint.bots.Remove(gameObject);
                                        if (SpawnAnimalBot.Bots.Contains(gameObject)) SpawnAnimalBot.Bots.Remove(gameObject);
                                        Destroy(gameObject);
                                    }
                                }

                                // Inside half the attack range it stops moving but keeps
                                // attacking: with distToAttack 5 it halts closer than 2.5 units.
                                if (currentDistance < (distToAttack)*0.5f)
                                {
                                    _runSpeed = 0f;
                                }
                                else
                                {
                                    _runSpeed = moveSpeed;
                                }
                            }
                            else if (currentDistance < distToFollow && isAggressive == BotAggressiveness.Defends)
                            {
                                transform.rotation = Quaternion.Euler(new Vector3(0, _heading.eulerAngles.y, 0));
                                transform.rotation = Quaternion.LookRotation(GameController.Instance.pltr.position - transform.position, Vector3.up);
                                _heading = transform.rotation;
                                transform.rotation = Quaternion.Euler(new Vector3(0, _heading.eulerAngles.y + 180, 0));
                                _runSpeed = moveSpeed;
                            }
                            else
                            {
                                _runSpeed = moveSpeed;
                            }
                        }
                        else
                        {
                            // Fish measure from their own position, use a fixed 180-unit despawn
                            // radius and never chase or attack.
                            currentDistance = Vector3.Distance(GameController.Instance.pltr.position, transform.position);
                            if (currentDistance > 180)
                            {
                                if (parentSpawnPoint != null)
                                {
                                    parentSpawnPoint.bots.Remove(gameObject);
                                }
                                if (SpawnAnimalBot.Bots.Contains(gameObject)) SpawnAnimalBot.Bots.Remove(gameObject);

                                Destroy(gameObject);
                            }

                            _runSpeed = moveSpeed;
                        }

                        // Aggressive fish are capped at waterHeight; it is hidden in the
                        // Inspector, so unless other code sets it, the cap is y = 0.
                        if (isAggresiveFish)
                        {
                            if (transform.position.y > waterHeight)
                            {
                                transform.position = new Vector3(transform.position.x, waterHeight, transform.position.z);
                            }
                        }
                    }
                }
                else
                {
                    // Death clears isAlive, so it runs once and later frames take the
                    // DelayedDestroy branch.
                    Death();
                }
            }
            else
            {
                DelayedDestroy();
            }
        }
    }
    
    /// <summary>
    /// The clip is reassigned only when its name differs from the current one; Play restarts the
    /// source and cuts off any sound still playing.
    /// </summary>
    void PlaySound(AudioClip clip)
    {
        if (hasSound && clip != null)
        {
            if(sound.clip == null || sound.clip.name != clip.name)
                sound.clip = clip;
            sound.Play();
        }
    }
    
    /// <summary>
    /// Called from Update once health is 0. The same scores value feeds the score and the XP, and
    /// land animals drop meat and skin while fish drop a fish.
    /// </summary>
    void Death()
    {
    	isAlive = false;
    	state = BotState.Death;
    	GameController.Instance.AddBotCounter();
    	GameController.Instance.scores += scores;
        GameController.Instance.PlayerXPAdd(scores);
        if(!isFish)
        {
        	GameController.Instance.LootTheItem(ItemType.FriedMeat);
            GameController.Instance.LootTheItem(ItemType.AnimalSkin);
        }
        else
        {
            GameController.Instance.LootTheItem(ItemType.Fish);
        }
        // Kinematic, so physics forces and collisions no longer move the body while it waits for
        // DelayedDestroy.
        _rb.isKinematic = true;
		_rb.useGravity = true;

        if(!isFish)
        {
            if (isAnimation)
            {
            	_animation.CrossFade("Death");
            }
            else
            {
              _animator.SetInteger("State", (int)state);
            }
        }
        PlaySound(soundDeath);
    }
    
    /// <summary>
    /// Health is clamped to 0..healthMax, so overkill stops at 0 and a negative dmg heals up to
    /// healthMax. Death is not started here but on the next in-game Update that sees 0.
    /// </summary>
    public void GetHit(int dmg)
    {
        healthCurrent -= dmg;
		healthCurrent = Mathf.Clamp(healthCurrent, 0, healthMax);
        PlaySound(soundGetHit);
    }

    void DelayedDestroy()
    {
        // Counts down from 10 using frame time; once below 0 it performs the same list removal as
        // the other despawn paths.
        _deadTimer -= Time.deltaTime;
        if (_deadTimer < 0)
        {
            if (parentSpawnPoint != null) parentSpawnPoint.bots.Remove(gameObject);
            if (SpawnAnimalBot.Bots.Contains(gameObject)) SpawnAnimalBot.Bots.Remove(gameObject);

            Destroy(gameObject);
        }
    }

    void OnTriggerEnter(Collider col)
    {
        // The player's own trigger is ignored, and so are all triggers once health is 0.
        if (col.tag != "Player" && healthCurrent > 0)
        {
            // Hitting a botBorder flips a land animal 180 degrees and pauses its AI for 3 seconds;
            // starting borderTimer here means remaining inside the border for 3 seconds
            // destroys it.
            if (col.tag == "botBorder" && !isFish && !isAggresiveFish)
            {
                pauseTimer = 3;
                _turnSpeed = 0;
                _heading = transform.rotation;
                transform.rotation = Quaternion.Euler(new Vector3(0, _heading.eulerAngles.y + 180, 0));
                borderTimer += 0.01f;
            }
            else if (isFish)
            {
                // A fish bounces off any other trigger: it pauses for 3 seconds and turns around
                // with an extra -50 to 49 degrees, which spreads its new heading.
                pauseTimer = 3;
                _turnSpeed = 0;
                _heading = transform.rotation;
                transform.rotation = Quaternion.Euler(new Vector3(0, _heading.eulerAngles.y + 180 + Random.Range(-50, 50), 0));
            }
        }
    }
    void OnTriggerExit(Collider col)
    {
        if (col.tag != "Player" && healthCurrent > 0)
        {
            if (col.tag == "botBorder" && !isFish && !isAggresiveFish)
            {
                // Leaving the border clears the count started on entry.
                borderTimer = 0f;
            }
            else if (isFish)
            {
                
            }
        }
    }
    
    void OnCollisionEnter(Collision col)
    {
        // Only fish react to solid collisions, and only when not already paused, so repeated
        // contacts during the pause do not flip them back and forth.
        if(isFish && pauseTimer == 0)
        {
            pauseTimer = 3;
            _turnSpeed = 0;
            _heading = transform.rotation;
            transform.rotation = Quaternion.Euler(new Vector3(0, _heading.eulerAngles.y + 180 + Random.Range(-50, 50), 0));
        }
    }

	/// <summary>
	/// Only toggles isAlive: false sends Update down the DelayedDestroy branch without Death, so
	/// the bot vanishes after ten seconds with no score or loot. The GameObject's active state is
	/// not touched.
	/// </summary>
	public void SetActive(bool on)
	{
		isAlive = on;
	}
}
