/*
 * Simulates a side-scrolling character by keeping its own position, `internalPosition`, separate
 * from the transform, and moving it once per `Step` call from a set of input flags. `Step` first
 * works out a speed along the ground from input, slope, sprint, water, dash and shooting
 * knockback. It then works out a vertical speed from gravity, jumps, jetpack, ladders and
 * elevators, and splits the ground speed into x and y by the current slope angle. Raycasts resolve
 * walls, floors and ceilings, and overlap spheres detect water, triggers, elevators and ladders
 * for the next call. All state lives in public fields that carry over between calls, and `Start`
 * must run first so that `internalPosition` matches the transform.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Every tuning value and every piece of movement state is a public field, so values persist from
/// one `Step` to the next, and sizes such as height and width feed directly into ray origins and
/// lengths.
/// </summary>
public class Player : MonoBehaviour {
    public Animator animator;
    public GameObject currentSprite;
    public GameObject scuba;
    public GameObject gun;
    public GameObject jet;

    /// <summary>
    /// The simulated position of the character's feet: landing sets its y to the hit surface and
    /// ceilings clamp it to hit y minus height. Every ray starts from it, and the transform only
    /// eases toward it at the end of `Step`.
    /// </summary>
    public  Vector3 internalPosition;
    /// <summary>
    /// Velocity state that `SmoothDamp` reads and writes by ref, so it must persist across frames
    /// for the smoothing to stay continuous.
    /// </summary>
    private Vector3 smoothTranslateVelocity = Vector3.zero;
    public  float   smoothTranslateTime     = 0.04f;

    public  bool activateTriggers   = false;
    public  bool affectedByGravity  = false;
    public  bool abilityRun         = false;
    public  bool abilitySprint      = false;
    public  bool abilityJump        = false;
    public  bool abilityWallJump    = false;
    public  bool abilitySlide       = false;
    public  bool abilitySwim        = false;
    public  bool abilityDrift       = false;
    public  bool abilityPush        = false;
    public  bool abilityFly         = false;
    public  bool abilityDash        = false;
    public  bool abilityShoot       = false;
    public  bool abilityClimb       = false;
    /// <summary>
    /// The total number of jumps allowed before landing, counting the first; a jump sets
    /// `jumpCount` to 1, and extra air jumps are allowed while `jumpCount` is below this, so 2
    /// gives one double jump.
    /// </summary>
    public  int  abilityJumpCount   = 1;

    /// <summary>
    /// Horizontal tuning in units per second or per second squared: acceleration toward the held
    /// direction, stronger braking when reversing, and friction when no direction is held.
    /// </summary>
    public  float accX              = 15.0f;
    public  float decX              = 60.0f;
    public  float frcX              = 60.0f;
    public  float topX              = 6.0f;
    /// <summary>
    /// `topXAir` caps air acceleration only; unlike ground speed, air speed is never clamped
    /// afterwards, so knockback and wall jumps can exceed it.
    /// </summary>
    public  float topXAir           = 6.0f;
    public  float airX              = 80.0f;
    public  float airFrcX           = 20.0f;
    public  float wallJumpInX       = 14.0f;
    public  float wallJumpOutX       = 5.0f;
    public  float sprintX           = 1.75f;
    public  float pushX             = 0.25f;
    public  float dashX             = 30.0f;
    /// <summary>
    /// Gravity per second squared; `topY` is the terminal fall speed and also the threshold that
    /// counts as a hard fall.
    /// </summary>
    public  float grvY              = 40.0f;
    public  float topY              = 18.0f;
    public  float topFly            = 10.0f;
    public  float topElevator       = 15.0f;
    public  float topClimb          = 4.0f;
    /// <summary>
    /// `jmpY` is the launch speed; releasing jump while rising faster than `shortJmpY` cuts the
    /// rise down to `shortJmpY`, which makes jump height depend on how long jump is held.
    /// </summary>
    public  float jmpY              = 18.0f;
    public  float shortJmpY         = 4.0f;
    public  float slideY            = 0.15f;
    public  float driftY            = 0.25f;
    public  float flyY              = 5.0f;
    public  float elevatorY         = 10f;
    public  float climbY            = 1000f;
    public  float climbJumpMultiplier = 0.75f;

    /// <summary>
    /// Scales how much slope changes ground top speed: with `topX` 6, a 30 degree slope, `slp` 0.5
    /// and slopeDirection times runState equal to 1, the cap is 6 + 6·0.5·0.5 = 7.5, and 4.5 when
    /// running the other way.
    /// </summary>
    public  float slp               = 0.5f;

    public  float height            = 1.0f;
    public  float width             = 0.80f;
    public  float graphicWidth      = 1.0f;

    /// <summary>
    /// The two vertical sensors sit at ±0.25 from the centre and cast from mid-height for 0.55, so
    /// they reach 0.05 below the feet and 0.05 above the head when height is 1.
    /// </summary>
    public  float verticalSensorsWidth  = 0.5f;
    public  float verticalSensorsHeight = 1.1f;
    /// <summary>
    /// The horizontal sensors cast 0.55 from the centre, 0.15 beyond the 0.4 half-width; one sits
    /// at height minus `horizontalSensorTop` and the other at `horizontalSensorBottom` above the
    /// feet.
    /// </summary>
    public  float horizontalSensorWidth = 1.10f;
    public  float horizontalSensorTop   = 0.1f;
    public  float horizontalSensorBottom = 0.26f;
    /// <summary>
    /// Keeps `airWallPush` true this long after the last wall contact, so a wall jump still works
    /// shortly after letting go of the wall.
    /// </summary>
    public  float airWallPushReleaseBuffer  = 0.15f;
    /// <summary>
    /// Grace period after walking off a ledge: `airFallTime` is reset to 0 on leaving the ground,
    /// and a normal jump is still accepted until it passes this value.
    /// </summary>
    public  float airFallBuffer     = 0.1f;
    public  float overlapSphereRadius = 0.5f;

    /// <summary>
    /// Multiplies acceleration, top speed, jump speed and thrust while the character is in water.
    /// </summary>
    public  float waterPhysics      = 0.5f;
    /// <summary>
    /// Scales gravity in water, scales the fall-speed cap when sinking, and stretches the ladder
    /// regrab delay: 0.2 / 0.2 gives 1 second.
    /// </summary>
    public  float waterGravity      = 0.2f;
    /// <summary>
    /// Multiplies vertical speed once when entering water, and `waterExit` multiplies it once when
    /// leaving; leaving while rising at 10 gives 20.
    /// </summary>
    public  float waterEntry        = 0.1f;
    public  float waterExit         = 2.0f;
    /// <summary>
    /// -1 means no extra layer; any other value is added to the excluded layers of the solid
    /// raycasts.
    /// </summary>
    public  int   raycastExclusion  = -1;

    /// <summary>
    /// Reset to 0 each `Step` and set again from the ground normal; flat ground yields 360, since
    /// the normal's look rotation has pitch 270 and 90 is added.
    /// </summary>
    public  float slopeAngle        = 0.0f;
    /// <summary>
    /// 1 when the left foot sensor supplied the ground height and -1 when the right one did; it
    /// sets the sign of the slope's vertical speed component.
    /// </summary>
    public  float slopeDirection    = 0.0f;
    /// <summary>
    /// The last non-zero run direction; it sets the bullet side, knockback sign and dash direction
    /// even when no input is held.
    /// </summary>
    public  float lastRunDirection  = 1.0f;
    /// <summary>
    /// `dashTime` counts up continuously: a dash starts only when it exceeds the cooldown, ends
    /// when it exceeds `dashMaxTime`, and is reset to 0 at both points, so the cooldown runs from
    /// the end of the last dash.
    /// </summary>
    public  float dashMaxTime       = 0.2f;
    public  float dashCooldownTime  = 0.5f;
    /// <summary>
    /// Ground speed is multiplied by this when a dash ends normally, so 30 drops to 9.9 instead of
    /// stopping dead.
    /// </summary>
    public  float dashBrake         = 0.33f;

    /// <summary>
    /// `gsp` is speed along the ground and survives between calls; `xsp` and the slope part of
    /// `ysp` are derived from it every `Step`.
    /// </summary>
    public  float gsp               = 0.0f;
    public  float xsp               = 0.0f;
    public  float ysp               = 0.0f;

    /// <summary>
    /// True while not standing on ground; set by jumps, ladders, jetpack and elevators, and cleared
    /// only by landing.
    /// </summary>
    public  bool  air                           = false;
    /// <summary>
    /// `airWallPush` marks a recent wall contact while airborne and running into the wall,
    /// `airWallPushDirection` stores which side (-1 left, 1 right), and the release time counts
    /// toward the buffer.
    /// </summary>
    public  bool  airWallPush                   = false;
    public  float airWallPushDirection          = 0.0f;
    public  float airWallPushReleaseTime        = 0.0f;
    public  bool  airWallSlide                  = false;
    /// <summary>
    /// Counts up every `Step` and is reset to 0 only when walking off ground, so it measures time
    /// since leaving a ledge.
    /// </summary>
    public  float airFallTime                   = 0.0f;
    public  int   jumpCount                     = 0;
    /// <summary>
    /// Cleared each `Step` and set again when a foot sensor lands on a moving platform;
    /// `movingPlatformLastX` records the platform x at that moment, and the next `Step` applies the
    /// difference.
    /// </summary>
    public  MovingPlatform movingPlatform;
    public  float   movingPlatformLastX         = 0f;
    public  bool  water                         = false;
    /// <summary>
    /// One-shot flags set when the water overlap changes and consumed on the next `Step` to scale
    /// vertical speed.
    /// </summary>
    public  bool  enteredWater                  = false;
    public  bool  exitedWater                   = false;
    public  bool  isDrifting                    = false;
    public  MoveableBlock moveableBlock;
    public  Trigger trigger;
    public  bool  isElevator                    = false;
    public  bool  dashing                       = false;
    public  float dashTime                      = 0.0f;
    public  float dashDirection                 = 0.0f;
    /// <summary>
    /// 1 means a full tank: thrust can start only from exactly 1, and holding continues while fuel
    /// is between 0 and 1. At 0.75 usage per second, a full tank lasts about 1.33 seconds; ground,
    /// wall slides and ladder grabs refill it.
    /// </summary>
    public  float flyFuel                       = 1.0f;
    public  float flyFuelUsage                  = 0.75f;
    /// <summary>
    /// Accumulates while falling at full terminal speed; landing after `hardLandMinTime` or more
    /// sets `landShakeNext`, which is processed on the next grounded `Step`.
    /// </summary>
    public  float hardFallTime                  = 0.0f;
    public  float hardLandMinTime               = 0.5f;
    /// <summary>
    /// `landShakeNext`, `landShakeDelay` and `landSoundPath` describe the delayed hard-landing
    /// effect; `landSoundPath` must be set because its length is read when the effect fires.
    /// </summary>
    public  bool  landShakeNext                 = false;
    public  float landShakeDelay                = 0.0f;
    public  string landSoundPath;

    public  bool  onLadder                      = false;
    public  float ladderX                       = 0.0f;
    public  bool  climbing                      = false;
    /// <summary>
    /// After jumping off a ladder, regrabbing is blocked until `jumpOffLadderTime` passes
    /// `jumpOffLadderMaxTime`, so the jump is not cancelled at once by the same ladder.
    /// </summary>
    public  bool  jumpOffLadder                 = false;
    public  float jumpOffLadderTime             = 0f;
    /// <summary>
    /// While set, the foot sensors ignore the PLATFORM layer, letting the character fall through
    /// one-way platforms until `platformDropDownMaxTime` passes.
    /// </summary>
    public  bool  platformDropDown              = false;
    public  float platformDropDownTime          = 0f;

    /// <summary>
    /// Grounded and running into a wall that both horizontal sensors hit; it drives the animator's
    /// hanging flag together with wall slides.
    /// </summary>
    public  bool  groundPush                    = false;

    public  AudioSource jetpack;
    public  AudioSource slide;

    /// <summary>
    /// If `fallDeath` is set when a pending hard landing fires, the character is teleported back to
    /// `lastGround`, the last grounded position recorded while no such death was pending.
    /// </summary>
    public  bool fallDeath                  = false;
    public  Vector3 lastGround              = Vector3.zero;

    public  float gunY                      = 0.5f;
    public  float gunAirY                   = 0.5f;
    public  float gunYRandom                = 0.4f;
    public  float gunRate                   = 0.1f;
    /// <summary>
    /// -1 is a sentinel meaning the trigger was released, so the next press fires at once; while
    /// held, the value counts up and a shot fires each time it reaches `gunRate`.
    /// </summary>
    public  float gunLastTime               = -1.0f;
    public  float gunKnockback              = 5.0f;
    public  float gunKnockbackAir           = 8.0f;
    public  string bulletContainerName      = "bullets";

    public  string stepSoundPath            = "step";
    public  string stepSoundGroupName       = "step";
    public  string jumpSoundPath            = "jump";
    public  string jumpSoundGroupName       = "jump";
    public  string dashSoundPath            = "dash";
    public  string dashSoundGroupName       = "dash";
    public  string shootSoundPath           = "shoot";
    public  string landSoundGroupName       = "land";

    public  float jumpOffLadderMaxTime      = 0.2f;
    public  float platformDropDownMaxTime   = 0.2f;

    public  bool  bloody                    = false;

    public  List<int> keycards              = new List<int>();

    public ParticleSystem jetpackParticles;
    public ParticleSystem dashParticles;

    public ParticleSystem bubbleParticles;

    /// <summary>
    /// Aligns the simulated position with the placed transform, and seeds `dashTime` so no cooldown
    /// must pass before the first dash.
    /// </summary>
    void Start() {
        internalPosition = transform.position;
        dashTime = dashCooldownTime;

        if (scuba != null) scuba.SetActive(false);
        if (gun   != null) gun.SetActive(false);
        if (jet   != null) jet.SetActive(false);
    }

    public void Interact() {
        if (animator != null) animator.SetBool("interacting", true);
    }

    public void DeInteract() {
        if (animator != null) animator.SetBool("interacting", false);
    }

    /// <summary>
    /// Moves the character sideways by `direction` only if a ray from mid-height, half the body
    /// width long, finds nothing in that direction, and returns whether it moved. Unlike the
    /// movement rays, this one does not skip the PLATFORM layer.
    /// </summary>
    public bool Push(float direction) {
        bool hit = Physics.Raycast(
            internalPosition + new Vector3(0.0f, height * 0.5f, 0.0f),
            Vector3.right * Mathf.Sign(direction),
            width * 0.5f,
            (raycastExclusion == -1 ? LayerMaskHelper.EverythingBut(Layers.WATER, Layers.TRIGGER, Layers.ELEVATOR, Layers.LADDER): LayerMaskHelper.EverythingBut(Layers.WATER, Layers.TRIGGER, Layers.ELEVATOR, Layers.LADDER, raycastExclusion))
        );

        // The move is applied to `internalPosition` only; the transform follows on the next
        // `Step`'s smoothing.
        if (!hit) internalPosition += new Vector3(direction, 0, 0);

        return !hit;
    }

    /// <summary>
    /// One simulation tick, in this order: horizontal speed, shooting, ladder, gravity, jumps,
    /// thrust, vertical cap, dash, slope projection, look-ahead rays, integration, sensors,
    /// wall/floor/ceiling resolution, overlaps, camera clamp and smoothing. The `jump` parameter is
    /// set to false whenever a jump fires, so later jump branches in the same call cannot fire a
    /// second time.
    /// </summary>
    public void Step(
            bool runRight   = false,
            bool runLeft    = false,
            bool jump       = false,
            bool endJump    = false,
            bool sprint     = false,
            bool drift      = false,
            bool fly        = false,
            bool flyPressed = false,
            bool dash       = false,
            bool shoot      = false,
            bool climbUp    = false,
            bool climbDown  = false
        ) {
        // Right wins if both directions are held; with `abilityRun` off, runState is 0 regardless
        // of input.
        float runState = abilityRun ? (
                            runRight    ?  1.0f :
                            runLeft     ? -1.0f : 0.0f
                        ) : 0f;

        if (runState != 0) {
            lastRunDirection = runState;
        }

        // These values come from the previous `Step`'s results, because they are set before any
        // physics in this call.
        if (animator != null) {
            animator.SetInteger("direction", Mathf.RoundToInt(runState));
            animator.SetInteger("look_direction", Mathf.RoundToInt(lastRunDirection));
            animator.SetBool("hanging", airWallSlide || groundPush);
            animator.SetBool("dashing", dashing);
            animator.SetBool("air", air);
            animator.SetBool("jumping", air && ysp > 0);
            animator.SetBool("falling", air && ysp < 0);
            animator.SetBool("climbing", climbing);
            animator.SetBool("climbing_move", climbing && ysp != 0);
        }

        if (slide != null) {
            slide.volume = airWallSlide ? 0.05f : 0.0f;
        }

        // speedMultiplier applies to water and affects almost every speed; sprintState only scales
        // horizontal acceleration, friction and ground cap.
        float  speedMultiplier = 1.0f;
        if (water) speedMultiplier = waterPhysics;
        float  sprintState     = 1.0f;
        if (abilitySprint) {
            if (sprint) sprintState = sprintX;
        }

        // `topSpeed2` leaves out sprint and serves as the cap for gun knockback, so sprinting does
        // not let knockback push further.
        float  topSpeed  = 0.0f;
        float  topSpeed2 = 0.0f;
        if (air) {
            topSpeed  = topXAir;
            topSpeed2 = topSpeed;
        } else {
            // Abs keeps the cap positive even if the slope term outweighs `topX`.
            topSpeed  = Mathf.Abs(topX + topX * Mathf.Sin(slopeAngle * Mathf.Deg2Rad) * slp * slopeDirection * runState);
            topSpeed2 = topSpeed;
        }
        topSpeed  *= sprintState;
        topSpeed  *= speedMultiplier;
        topSpeed2 *= speedMultiplier;

        // Unity's `Mathf.Sign` returns 1 for 0, so a zero `gsp` counts as positive in these
        // comparisons.
        if (runState != 0.0f) {
            if (!air) {
                if (Mathf.Sign(gsp) == Mathf.Sign(runState)) {
                    // Acceleration only adds while under the cap; the ground cap itself is
                    // enforced after shooting, further down.
                    if (Mathf.Abs(gsp) < topSpeed) gsp += accX * runState * sprintState * speedMultiplier * Time.deltaTime;
                } else {
                    gsp += decX * runState * sprintState * speedMultiplier * Time.deltaTime;
                }
            } else {
                if (Mathf.Sign(gsp) == Mathf.Sign(runState)) {
                    if (Mathf.Abs(gsp) < topSpeed) gsp += airX * runState * sprintState * speedMultiplier * Time.deltaTime;
                } else {
                    gsp += airX * runState * sprintState * speedMultiplier * Time.deltaTime;
                }
            }
        }

        // Friction checks the raw inputs rather than runState, and it snaps to 0 instead of
        // overshooting: at `gsp` 0.5, `frcX` 60 and dt 0.016, friction is 0.96, which would cross
        // zero, so `gsp` becomes 0.
        if (!runRight && !runLeft && !air) {
            float friction = frcX * Mathf.Sign(gsp) * sprintState * speedMultiplier * Time.deltaTime;
            if (Mathf.Sign(gsp - friction) != Mathf.Sign(gsp)) gsp = 0.0f;
            else gsp -= friction;
        }
        if (!runRight && !runLeft && air) {
            float friction = airFrcX * Mathf.Sign(gsp) * sprintState * speedMultiplier * Time.deltaTime;
            if (Mathf.Sign(gsp - friction) != Mathf.Sign(gsp)) gsp = 0.0f;
            else gsp -= friction;
        }

        // Not shooting resets `gunLastTime` to -1; a fresh press fires at once, and holding fires
        // again each time the timer reaches `gunRate`, about 10 shots per second at 0.1.
        if (abilityShoot) {
            if (!shoot) gunLastTime = -1.0f;
            if ((shoot && gunLastTime == -1.0f) || (gunLastTime >= gunRate)) {
                gunLastTime = 0.0f;

                // A pooled or instantiated bullet is fetched by a name built from the facing side,
                // then placed half a body width ahead at gun height with random vertical spread.
                GameObject bullet = Prefabs.Fetch("bullet_" + (lastRunDirection == 1.0f ? "right" : "left"));

                bullet.transform.position = internalPosition +
                                            new Vector3(
                                                lastRunDirection * width * 0.5f,
                                                (air ? gunAirY : gunY) + Random.Range(-gunYRandom, gunYRandom),
                                                0
                                            );
                bullet.GetComponent<Bullet>().direction = lastRunDirection;
                bullet.GetComponent<Bullet>().owner = gameObject;
                // The bullet is parented under the scene object named by `bulletContainerName`,
                // which must exist.
                bullet.transform.parent = GO.Find(bulletContainerName).transform;

                Shake.Bullet();

                // Knockback points away from the facing direction: facing right on the ground
                // gives -5.
                float kb = (air ? gunKnockbackAir : gunKnockback) * lastRunDirection * -1.0f;

                // In the air, knockback is scaled by sprint when runState and `gsp` share a sign.
                if (Mathf.Sign(runState) == Mathf.Sign(gsp) && air) kb *= sprintState;

                // Knockback is added if it opposes current motion or speed is below the non-sprint
                // cap, so repeated shots cannot build speed past it in the shot direction.
                if (Mathf.Sign(gsp) != Mathf.Sign(kb) || Mathf.Abs(gsp) < topSpeed2) gsp += kb;

                Audio.Play(shootSoundPath, 0.0f, "default");
            }

            // The rate timer only advances while the trigger is held.
            if (shoot) gunLastTime += Time.deltaTime;
        }

        // Ground speed is hard-capped here, which also trims any knockback above the
        // slope-adjusted cap.
        if (!air) {
            if (Mathf.Abs(gsp) > topSpeed) gsp = topSpeed * Mathf.Sign(gsp);
        }

        // Drifting slows gravity and caps fall speed, but only while falling in open air and not
        // pushing a wall.
        isDrifting = abilityDrift && drift && air && !water && !airWallPush && ysp < 0;

        // A ladder grab needs up or down input. Because && binds tighter than ||, the condition
        // means: not recently jumped off, or the regrab delay has passed and not dashing.
        if (abilityClimb) {
            if (jumpOffLadder)  jumpOffLadderTime += Time.deltaTime;
            if (!onLadder) {
                climbing = false;
                jumpOffLadder = false;
            } else if (!climbing) {
                if (climbUp || climbDown) {
                    if (!jumpOffLadder || jumpOffLadderTime > (water ? jumpOffLadderMaxTime/waterGravity : jumpOffLadderMaxTime) && !dashing) {
                        climbing = true;
                        // Grabbing zeroes both speeds and marks the character airborne, so gravity
                        // and ground logic stay off while on the ladder.
                        ysp = gsp = 0;
                        air = true;
                        if (abilityFly) flyFuel = 1f;
                    }
                }
            } else {
                // `climbY` is large enough to reach the `topClimb` cap in one frame, so ladder
                // speed is effectively instant and constant.
                if (climbUp) {
                    air = true;
                    ysp += climbY * Time.deltaTime;
                } else if (climbDown) {
                    air = true;
                    ysp -= climbY * Time.deltaTime;
                }
            }
        }

        // On the ground `ysp` is zeroed every frame, so after the slope projection the ground
        // vertical speed is purely the slope component.
        if (!climbing) {
            if (air && affectedByGravity) {
                ysp -= grvY * (water ? waterGravity : 1f) * (isDrifting ? driftY : 1f) * Time.deltaTime;
            } else {
                // This also runs when `affectedByGravity` is false in the air, which pins `ysp` to
                // 0 unless jumps, thrust or elevators add to it later in this call.
                ysp = 0.0f;
            }
        }

        // Ground or ladder jump. The condition reduces to "not both climbing and holding down".
        if (abilityJump) {
            if (!air || climbing) {
                if (jump) {
                    Audio.Play(jumpSoundPath, 0.0f, jumpSoundGroupName);
                    jump    = false;
                    air     = true;
                    // Jumping while climbing and holding down releases the ladder with no upward
                    // impulse.
                    if (!climbing || (climbing && !climbDown)) {
                        ysp     = jmpY * speedMultiplier;
                        if (climbing) ysp *= climbJumpMultiplier;
                        // Reached only when not climbing: down plus jump on the ground gives no
                        // upward speed and starts a platform drop-through instead.
                        if (climbDown) {
                            ysp = 0;
                            platformDropDown = true;
                            platformDropDownTime = 0;
                        }
                    }
                    jumpCount   = 1;
                    // Leaving the ladder starts the regrab timer that the ladder code checks.
                    if (climbing) {
                        climbing = false;
                        jumpOffLadder = true;
                        jumpOffLadderTime = 0f;
                    }
                }
            }
            // Late jump within `airFallBuffer` of walking off a ledge; `jumpCount` 1 means it
            // counts as the first jump.
            if (air && airFallTime < airFallBuffer && jump && !climbing) {
                Audio.Play(jumpSoundPath, 0.0f, jumpSoundGroupName);
                jump    = false;
                air     = true;
                ysp     = jmpY * speedMultiplier;
                jumpCount   = 1;
            }
            // Wall jump, possible during the release buffer after leaving the wall. It pushes away
            // from the wall harder when still holding toward it: with the wall on the right and
            // right held, `gsp` gains 14·1·-1 = -14.
            if (air && airWallPush && jump && abilityWallJump && !climbing) {
                Audio.Play(jumpSoundPath, 0.0f, jumpSoundGroupName);
                jump    = false;
                airWallPush   = false;
                airWallSlide  = false;
                ysp     = jmpY * speedMultiplier;
                jumpCount   = 1;
                float wallJumpPush = 0.0f;
                if (runState == airWallPushDirection) wallJumpPush = wallJumpInX;
                else wallJumpPush = wallJumpOutX;
                gsp += wallJumpPush * airWallPushDirection * -1 * speedMultiplier;
            }
            // Extra air jumps while under `abilityJumpCount`; swimming in water removes the limit.
            if (air) {
                if (jumpCount < abilityJumpCount || (water && abilitySwim)) {
                    if (jump && !climbing) {
                        Audio.Play(jumpSoundPath, 0.0f, jumpSoundGroupName);
                        jump    = false;
                        air     = true;
                        ysp     = jmpY * speedMultiplier;
                        jumpCount++;
                    }
                }
            }
            // The comparison uses unscaled `shortJmpY`, but the cut-down value is scaled, so
            // underwater the rise drops to 2 with the defaults.
            if (endJump && ysp > shortJmpY) {
                ysp = shortJmpY * speedMultiplier;
            }
        }

        // Jetpack sound and particles are switched off every call and switched back on only by a
        // thrust branch below, so they stop as soon as thrust stops; `jetpackParticles` is assumed
        // set whenever `jetpack` is.
        if (jetpack != null) {
            jetpack.volume = 0.0f;
            jetpackParticles.emissionRate = 0.0f;
        }
        // Starting thrust needs a fresh press and a full tank; the first frame spends fuel, so
        // from then on only the held branch below can continue.
        if (abilityFly && flyPressed && flyFuel == 1.0f && !climbing) {
            air = true;
            ysp += flyY * speedMultiplier;
            flyFuel -= flyFuelUsage * Time.deltaTime;
            if (jetpack != null) {
                jetpack.volume = 1.0f;
                jetpackParticles.emissionRate = 60.0f;
            }
        }
        // Continued thrust needs fly held without a new press and some fuel left; once fuel hits
        // 0, thrust stops until a refill.
        if (abilityFly && !flyPressed && fly && flyFuel > 0.0f && flyFuel < 1.0f && !climbing) {
            air = true;
            ysp += flyY * speedMultiplier;
            flyFuel -= flyFuelUsage * Time.deltaTime;
            if (jetpack != null) {
                jetpack.volume = 1.0f;
                jetpackParticles.emissionRate = 60.0f;
            }
        }
        // `isElevator` comes from the previous `Step`'s overlap test.
        if (isElevator && !climbing) {
            air = true;
            ysp += elevatorY * speedMultiplier;
        }

        // The fall-speed cap is scaled for wall slide, sinking in water and drifting: 18 · 0.15
        // gives a 2.7 maximum wall-slide speed. Slide and drift also scale rising speed.
        float ysp_multiplier    = 1f;
        if (!climbing) {
            if (airWallSlide && abilitySlide)   ysp_multiplier *= slideY;
            ysp_multiplier *= water && ysp < 0  ? waterGravity   : 1f;
            ysp_multiplier *= isDrifting        ? driftY : 1f;
        }

        // Caps: 15 on an elevator, 10 while thrusting upward, and `topY` otherwise.
        float topSpeedY         = (isElevator   ? topElevator   :
                                    (abilityFly && fly && ysp > 0) ? topFly : topY);
        // On a ladder with no input the cap is 0, so the character hangs still.
        if (climbing) {
            if (climbUp || climbDown)       topSpeedY = topClimb;
            else                            topSpeedY = 0;
        }
        // The cap keeps the sign: falling at 30 with `topY` 18 and no multipliers gives -18.
        if (Mathf.Abs(ysp) > topSpeedY * ysp_multiplier) ysp = topSpeedY * Mathf.Sign(ysp) * ysp_multiplier;

        // Only falls at the full, unreduced terminal speed count as hard falls, so slides, drifts
        // and water never trigger a hard landing.
        if (ysp < 0 && Mathf.Abs(ysp) >= topY && air && !water && !climbing) {
            hardFallTime += Time.deltaTime;
        } else {
            hardFallTime = 0;
        }

        if (fly && flyFuel <= 0.0f) fly = false;

        // Dash particles are cleared each call and re-enabled only while dashing.
        if (dashParticles != null) dashParticles.emissionRate = 0.0f;
        // A dash locks `gsp` to `dashX` in the facing direction and zeroes vertical speed,
        // overriding input, gravity and friction for its duration.
        if (abilityDash && dash && !dashing && dashTime > dashCooldownTime) {
            dashing         = true;
            dashDirection   = lastRunDirection;
            gsp             = dashX * dashDirection * speedMultiplier;
            ysp             = 0;
            dashTime        = 0;
            Shake.Dash();
            Audio.Play(dashSoundPath, 0.0f, dashSoundGroupName);
            if (dashParticles != null) dashParticles.emissionRate = 50.0f;
        }
        if (dashing) {
            gsp = dashX * dashDirection * speedMultiplier;
            ysp = 0;
            if (dashParticles != null) dashParticles.emissionRate = 50.0f;
        }
        // A dash that runs its full time keeps a fraction of its speed through `dashBrake`.
        if (dashing && dashTime > dashMaxTime) {
            dashing = false;
            dashTime = 0;
            gsp *= dashBrake;
            if (dashParticles != null) dashParticles.emissionRate = 0.0f;
        }
        // Hitting a wall within this frame's travel ends the dash with zero speed and restarts the
        // cooldown from now.
        if (dashing && Physics.Raycast(
                internalPosition + new Vector3(0.0f, height * 0.5f, 0.0f),
                Vector3.right * dashDirection,
                Mathf.Abs(gsp * Time.deltaTime),
                (raycastExclusion == -1 ? LayerMaskHelper.EverythingBut(Layers.WATER, Layers.TRIGGER, Layers.ELEVATOR, Layers.LADDER, Layers.PLATFORM) : LayerMaskHelper.EverythingBut(Layers.WATER, Layers.TRIGGER, Layers.ELEVATOR, Layers.LADDER, Layers.PLATFORM, raycastExclusion))
            )
        ) {
            dashing = false;
            dashTime = 0;
            gsp = 0;
            if (dashParticles != null) dashParticles.emissionRate = 0.0f;
        }
        // The cooldown and duration timer advances only when the ability is enabled.
        if (abilityDash) dashTime += Time.deltaTime;

        // Splits ground speed by slope: at 30 degrees, `gsp` 6 and slopeDirection 1, `xsp` is
        // 5.196 and `ysp` gains -3. Flat ground at 360 degrees leaves `xsp` equal to `gsp`.
        xsp =  gsp * Mathf.Cos(slopeAngle * Mathf.Deg2Rad);
        ysp += gsp * Mathf.Sin(slopeAngle * Mathf.Deg2Rad) * slopeDirection * -1;
        // Dashes ignore the slope and travel horizontally.
        if (dashing) {
            xsp = gsp; ysp = 0;
        }

        // Entry damping waits until the frame after the water overlap detected the entry.
        if (enteredWater && !climbing) {
            enteredWater = false;
            ysp *= waterEntry;
        }

        // Look-ahead rays cast from mid-height along each velocity axis, for this frame's travel
        // plus half the body. Their hits join the sensor hits as collision candidates, so fast
        // movement cannot skip through thin geometry. They skip the PLATFORM layer so one-way
        // platforms are handled only by the short sensors.
        bool verticalHitUp      = false;
        bool verticalHitDown    = false;
        bool horizontalHitRight = false;
        bool horizontalHitLeft  = false;
        RaycastHit verticalHitInfoUp;
        RaycastHit verticalHitInfoDown;
        RaycastHit horizontalHitInfoRight;
        RaycastHit horizontalHitInfoLeft;
        Vector3 verticalHitPointUp          = Vector3.zero;
        Vector3 verticalHitPointDown        = Vector3.zero;
        Vector3 horizontalHitPointRight     = Vector3.zero;
        Vector3 horizontalHitPointLeft      = Vector3.zero;
        if (ysp > 0) {
            if (Physics.Raycast(
                    internalPosition + new Vector3(0.0f, height * 0.5f, 0.0f),
                    Vector3.up,
                    out verticalHitInfoUp,
                    Mathf.Abs(ysp * Time.deltaTime) + height * 0.5f,
                    (raycastExclusion == -1 ? LayerMaskHelper.EverythingBut(Layers.WATER, Layers.TRIGGER, Layers.ELEVATOR, Layers.LADDER, Layers.PLATFORM) : LayerMaskHelper.EverythingBut(Layers.WATER, Layers.TRIGGER, Layers.ELEVATOR, Layers.LADDER, Layers.PLATFORM, raycastExclusion))
                )
            ) {
                verticalHitUp = true;
                verticalHitPointUp = verticalHitInfoUp.point;
            }
        }
        if (ysp < 0) {
            if (Physics.Raycast(
                    internalPosition + new Vector3(0.0f, height * 0.5f, 0.0f),
                    Vector3.up * -1.0f,
                    out verticalHitInfoDown,
                    Mathf.Abs(ysp * Time.deltaTime) + height * 0.5f,
                    (raycastExclusion == -1 ? LayerMaskHelper.EverythingBut(Layers.WATER, Layers.TRIGGER, Layers.ELEVATOR, Layers.LADDER, Layers.PLATFORM) : LayerMaskHelper.EverythingBut(Layers.WATER, Layers.TRIGGER, Layers.ELEVATOR, Layers.LADDER, Layers.PLATFORM, raycastExclusion))
                )
            ) {
                verticalHitDown = true;
                verticalHitPointDown = verticalHitInfoDown.point;
            }
        }
        if (xsp > 0) {
            if (Physics.Raycast(
                    internalPosition + new Vector3(0.0f, height * 0.5f, 0.0f),
                    Vector3.right, out horizontalHitInfoRight,
                    Mathf.Abs(xsp * Time.deltaTime) + width * 0.5f,
                    (raycastExclusion == -1 ? LayerMaskHelper.EverythingBut(Layers.WATER, Layers.TRIGGER, Layers.ELEVATOR, Layers.LADDER, Layers.PLATFORM) : LayerMaskHelper.EverythingBut(Layers.WATER, Layers.TRIGGER, Layers.ELEVATOR, Layers.LADDER, Layers.PLATFORM, raycastExclusion))
                )
            ) {
                horizontalHitRight = true;
                horizontalHitPointRight = horizontalHitInfoRight.point;
            }
        }
        if (xsp < 0) {
            if (Physics.Raycast(
                    internalPosition + new Vector3(0.0f, height * 0.5f, 0.0f),
                    Vector3.right * -1.0f,
                    out horizontalHitInfoLeft,
                    Mathf.Abs(xsp * Time.deltaTime) + width * 0.5f,
                    (raycastExclusion == -1 ? LayerMaskHelper.EverythingBut(Layers.WATER, Layers.TRIGGER, Layers.ELEVATOR, Layers.LADDER, Layers.PLATFORM) : LayerMaskHelper.EverythingBut(Layers.WATER, Layers.TRIGGER, Layers.ELEVATOR, Layers.LADDER, Layers.PLATFORM, raycastExclusion))
                )
            ) {
                horizontalHitLeft = true;
                horizontalHitPointLeft = horizontalHitInfoLeft.point;
            }
        }

        // The exit boost comes after the look-ahead rays, so those rays used the speed before the
        // boost.
        if (exitedWater && !climbing) {
            exitedWater = false;
            ysp *= waterExit;
        }

        // The position is integrated before any collision correction; the sensor rays below start
        // from this new position.
        internalPosition = new Vector3(internalPosition.x + xsp * Time.deltaTime,
                                        internalPosition.y + ysp * Time.deltaTime,
                                        internalPosition.z);

        // On a ladder, x is forced to the ladder's x plus half the graphic width, regardless of
        // horizontal speed.
        if (climbing) internalPosition = new Vector3(ladderX + graphicWidth * 0.5f, internalPosition.y, internalPosition.z);
        // Riding a platform sets the feet to the platform transform's y and adds its x movement
        // since it was last recorded.
        if (movingPlatform != null && !climbing) {
            internalPosition = new Vector3(internalPosition.x, movingPlatform.gameObject.transform.position.y, internalPosition.z);
            internalPosition += new Vector3(movingPlatform.gameObject.transform.position.x - movingPlatformLastX, 0, 0);
        }
        // A block found last frame is pushed by a quarter of this frame's horizontal travel: `xsp`
        // 6 at dt 0.016 moves it 0.024.
        if (moveableBlock != null && abilityPush) moveableBlock.Push(xsp * pushX * Time.deltaTime);

        RaycastHit vsd;
        // `Layers.DISABLED` fills an exclusion slot when no extra layer is excluded; PLATFORM is
        // excluded only during a drop-through.
        bool verticalSensorsDown = Physics.Raycast(
            internalPosition +
                new Vector3(
                    verticalSensorsWidth * -0.5f,
                    height * 0.5f,
                    0.0f
                ),
            Vector3.down,
            out vsd,
            verticalSensorsHeight * 0.5f,
            LayerMaskHelper.EverythingBut(Layers.WATER, Layers.TRIGGER, Layers.ELEVATOR, Layers.LADDER, (raycastExclusion != -1 ? raycastExclusion : Layers.DISABLED), (platformDropDown ? Layers.PLATFORM : Layers.DISABLED))
        );
        RaycastHit vlsd;
        bool verticalLineSensorsDown = Physics.Raycast(
            internalPosition +
                new Vector3(
                    verticalSensorsWidth * 0.5f,
                    height * 0.5f,
                    0.0f
                ),
            Vector3.down,
            out vlsd,
            verticalSensorsHeight * 0.5f,
            LayerMaskHelper.EverythingBut(Layers.WATER, Layers.TRIGGER, Layers.ELEVATOR, Layers.LADDER, (raycastExclusion != -1 ? raycastExclusion : Layers.DISABLED), (platformDropDown ? Layers.PLATFORM : Layers.DISABLED))
        );
        // The drop-through window is timed from the jump input, and feet ignore platforms until it
        // expires.
        if (platformDropDown) {
            platformDropDownTime += Time.deltaTime;
            if (platformDropDownTime > platformDropDownMaxTime) {
                platformDropDown = false;
            }
        }
        RaycastHit vsu;
        // The head sensors always skip PLATFORM, so one-way platforms never block upward movement.
        bool verticalSensorsUp = Physics.Raycast(
            internalPosition +
                new Vector3(
                    verticalSensorsWidth * -0.5f,
                    height * 0.5f,
                    0.0f
                ),
            Vector3.up,
            out vsu,
            verticalSensorsHeight * 0.5f,
            LayerMaskHelper.EverythingBut(Layers.WATER, Layers.TRIGGER, Layers.ELEVATOR, Layers.LADDER, Layers.PLATFORM, (raycastExclusion != -1 ? raycastExclusion : Layers.DISABLED))
        );
        RaycastHit vlsu;
        bool verticalLineSensorsUp = Physics.Raycast(
            internalPosition +
                new Vector3(
                    verticalSensorsWidth * 0.5f,
                    height * 0.5f,
                    0.0f
                ),
            Vector3.up,
            out vlsu,
            verticalSensorsHeight * 0.5f,
            LayerMaskHelper.EverythingBut(Layers.WATER, Layers.TRIGGER, Layers.ELEVATOR, Layers.LADDER, Layers.PLATFORM, (raycastExclusion != -1 ? raycastExclusion : Layers.DISABLED))
        );
        RaycastHit hsl;
        // Wall sensors also skip the PLAYER layer, so other characters on that layer never act as
        // walls.
        bool horizontalSensorsLeft = Physics.Raycast(
            internalPosition +
                new Vector3(
                    0.0f,
                    height - horizontalSensorTop,
                    0.0f
                ),
            Vector3.left,
            out hsl,
            horizontalSensorWidth * 0.5f,
            LayerMaskHelper.EverythingBut(Layers.WATER, Layers.TRIGGER, Layers.ELEVATOR, Layers.LADDER, Layers.PLATFORM, Layers.PLAYER, (raycastExclusion != -1 ? raycastExclusion : Layers.DISABLED))
        );
        RaycastHit hlsl;
        bool horizontalLineSensorsLeft = Physics.Raycast(
            internalPosition +
                new Vector3(
                    0.0f,
                    horizontalSensorBottom,
                    0.0f
                ),
            Vector3.left,
            out hlsl,
            horizontalSensorWidth * 0.5f,
            LayerMaskHelper.EverythingBut(Layers.WATER, Layers.TRIGGER, Layers.ELEVATOR, Layers.LADDER, Layers.PLATFORM, Layers.PLAYER, (raycastExclusion != -1 ? raycastExclusion : Layers.DISABLED))
        );
        RaycastHit hsr;
        bool horizontalSensorsRight = Physics.Raycast(
            internalPosition +
                new Vector3(
                    0.0f,
                    height - horizontalSensorTop,
                    0.0f
                ),
            Vector3.right,
            out hsr,
            horizontalSensorWidth * 0.5f,
            LayerMaskHelper.EverythingBut(Layers.WATER, Layers.TRIGGER, Layers.ELEVATOR, Layers.LADDER, Layers.PLATFORM, Layers.PLAYER, (raycastExclusion != -1 ? raycastExclusion : Layers.DISABLED))
        );
        RaycastHit hlsr;
        bool horizontalLineSensorsRight = Physics.Raycast(
            internalPosition +
                new Vector3(
                    0.0f,
                    horizontalSensorBottom,
                    0.0f
                ),
            Vector3.right,
            out hlsr,
            horizontalSensorWidth * 0.5f,
            LayerMaskHelper.EverythingBut(Layers.WATER, Layers.TRIGGER, Layers.ELEVATOR, Layers.LADDER, Layers.PLATFORM, Layers.PLAYER, (raycastExclusion != -1 ? raycastExclusion : Layers.DISABLED))
        );

        // Contact state is cleared before resolution and rebuilt only from this frame's hits;
        // `airWallPush` alone outlives contact, through its buffer.
        slopeAngle = 0.0f;
        airWallPushReleaseTime += Time.deltaTime;
        if (airWallPushReleaseTime >= airWallPushReleaseBuffer) airWallPush = false;
        airWallSlide    = false;
        // This timer runs on the ground too; only walking off a ledge resets it.
        airFallTime    += Time.deltaTime;
        movingPlatform  = null;
        moveableBlock   = null;
        groundPush      = false;

        if (horizontalSensorsLeft || horizontalLineSensorsLeft || horizontalHitLeft) {
            // The nearest left wall is the largest hit x; a missing sensor contributes
            // float.MinValue so it never wins.
            float x = Mathf.Max(
                        (horizontalSensorsLeft      ? hsl.point.x                   : float.MinValue),
                        (horizontalLineSensorsLeft  ? hlsl.point.x                  : float.MinValue),
                        (horizontalHitLeft          ? horizontalHitPointLeft.x      : float.MinValue)
                    );
            // The body is pushed out only if its left edge actually crosses the wall; a sensor hit
            // in the 0.15 margin alone changes nothing.
            if (internalPosition.x - width * 0.5f < x) {
                internalPosition = new Vector3(x + width * 0.5f, internalPosition.y, 0.0f);
                // Wall push requires both the top and the bottom sensor to hit, so a ledge corner
                // touched by only one sensor does not count.
                if (runLeft && air && horizontalSensorsLeft && horizontalLineSensorsLeft) {
                    airWallPush = true;
                    airWallPushDirection = -1f;
                    airWallPushReleaseTime = 0f;
                    if (ysp < 0) {
                        airWallSlide = true;
                        // A wall slide refills jetpack fuel.
                        if (abilityFly) flyFuel = 1f;
                    }
                }
                if (runLeft && !air && horizontalSensorsLeft && horizontalLineSensorsLeft) groundPush = true;
                if (runLeft && !air) {
                    // A block is only taken while running into it on the ground; the top sensor's
                    // block takes priority.
                    if (horizontalSensorsLeft && hsl.collider.gameObject.GetComponent<MoveableBlock>() != null) moveableBlock = hsl.collider.gameObject.GetComponent<MoveableBlock>();
                    else if (horizontalLineSensorsLeft && hlsl.collider.gameObject.GetComponent<MoveableBlock>() != null) moveableBlock = hlsl.collider.gameObject.GetComponent<MoveableBlock>();
                }
                // Speed into the wall is kept when a block was found, so pushing continues at
                // running speed.
                if (moveableBlock == null && gsp < 0) gsp = 0;
                // Hitting a wall stops a dash in that direction and restarts its timer.
                if (gsp < 0 && dashing) {
                    dashing = false;
                    dashTime = 0;
                }
            }
        }
        // Mirror of the left-wall case: the nearest right wall is the smallest hit x.
        if (horizontalSensorsRight || horizontalLineSensorsRight || horizontalHitRight) {
            float x = Mathf.Min(
                        (horizontalSensorsRight      ? hsr.point.x                   : float.MaxValue),
                        (horizontalLineSensorsRight  ? hlsr.point.x                  : float.MaxValue),
                        (horizontalHitRight          ? horizontalHitPointRight.x      : float.MaxValue)
                    );
            if (internalPosition.x + width * 0.5f > x) {
                internalPosition = new Vector3(x - width * 0.5f, internalPosition.y, 0.0f);
                if (runRight && air && horizontalSensorsRight && horizontalLineSensorsRight) {
                    airWallPush = true;
                    airWallPushDirection = 1f;
                    airWallPushReleaseTime = 0f;
                    if (ysp < 0) {
                        airWallSlide = true;
                        if (abilityFly) flyFuel = 1f;
                    }
                }
                if (runRight && !air && horizontalSensorsRight && horizontalLineSensorsRight) groundPush = true;
                if (runRight && !air) {
                    if (horizontalSensorsRight && hsr.collider.gameObject.GetComponent<MoveableBlock>() != null) moveableBlock = hsr.collider.gameObject.GetComponent<MoveableBlock>();
                    else if (horizontalLineSensorsRight && hlsr.collider.gameObject.GetComponent<MoveableBlock>() != null) moveableBlock = hlsr.collider.gameObject.GetComponent<MoveableBlock>();
                }
                if (moveableBlock == null && gsp > 0) gsp = 0;
                if (gsp > 0 && dashing) {
                    dashing = false;
                    dashTime = 0;
                }
            }
        }

        // While grounded, the feet snap to the highest floor hit; if nothing is found, the
        // character starts falling.
        if (!air) {
            if (verticalSensorsDown || verticalLineSensorsDown || verticalHitDown) {
                float y = Mathf.Max(
                            (verticalSensorsDown ? vsd.point.y : float.MinValue),
                            (verticalLineSensorsDown ? vlsd.point.y : float.MinValue),
                            (verticalHitDown? verticalHitPointDown.y : float.MinValue)
                            );
                // During a dash the feet snap only when both foot sensors hit, so dashing over an
                // edge does not pull the character down.
                if ((verticalSensorsDown && verticalLineSensorsDown) || !dashing) {
                    internalPosition = new Vector3(internalPosition.x, y, 0.0f);
                    // A pending fatal landing must not overwrite `lastGround`, because it is the
                    // respawn point.
                    if (!landShakeNext || (landShakeNext && !fallDeath)) lastGround = internalPosition;
                }
                // The sensor that supplied the chosen height decides the slope, with the left
                // sensor checked first.
                if (verticalSensorsDown && vsd.point.y == y) {
                    slopeDirection  = 1.0f;
                    slopeAngle      = Quaternion.LookRotation(vsd.normal).eulerAngles.x + 90.0f;
                    if (internalPosition.y <= y && vsd.collider.gameObject.GetComponent<MovingPlatform>() != null) {
                        movingPlatform = vsd.collider.gameObject.GetComponent<MovingPlatform>();
                        movingPlatformLastX = movingPlatform.gameObject.transform.position.x;
                    }
                } else if (verticalLineSensorsDown && vlsd.point.y == y) {
                    slopeDirection  = -1.0f;
                    slopeAngle      = Quaternion.LookRotation(vlsd.normal).eulerAngles.x + 90.0f;
                    if (vlsd.collider.gameObject.GetComponent<MovingPlatform>() != null) {
                        movingPlatform = vlsd.collider.gameObject.GetComponent<MovingPlatform>();
                        movingPlatformLastX = movingPlatform.gameObject.transform.position.x;
                    }
                }
                // Any real slope (not 0 and not flat 360) ends a dash when slopeDirection is
                // opposite to the dash direction.
                if (slopeAngle != 0.0f && slopeAngle != 360f && dashing && slopeDirection == dashDirection * -1) {
                    dashing = false;
                    dashTime = 0;
                }
                // Standing on ground refills jetpack fuel every frame.
                if (abilityFly)     flyFuel = 1.0f;

                // Hard-landing effects fire one grounded `Step` after the landing, with an
                // optional delay for shake and sound.
                if (landShakeNext) {
                    landShakeNext = false;
                    Shake.Land(landShakeDelay, 2.0f);
                    if (landSoundPath.Length > 0) Audio.Play(landSoundPath, landShakeDelay, landSoundGroupName);
                    if (bloody) {
                        GameObject blood = Prefabs.Fetch("blood_particles");
                        blood.transform.position = internalPosition;
                        blood.GetComponent<ParticleSystem>().Play();
                    }
                    // A fatal landing zeroes all speed and moves both the simulated position and
                    // the transform to the last safe ground, skipping the smoothing.
                    if (fallDeath) {
                        gsp = 0.0f;
                        ysp = 0.0f;
                        xsp = 0.0f;
                        internalPosition    = lastGround;
                        transform.position  = lastGround;
                    }
                }
            } else {
                // Walking off a ledge starts the late-jump timer, and `jumpCount` 1 marks the
                // first jump as already used.
                airFallTime = 0;
                jumpCount   = 1;
                air         = true;
            }
        } else if (air && ysp < 0) {
            if (verticalSensorsDown || verticalLineSensorsDown || verticalHitDown) {
                float y = Mathf.Max(
                            (verticalSensorsDown ? vsd.point.y : float.MinValue),
                            (verticalLineSensorsDown ? vlsd.point.y : float.MinValue),
                            (verticalHitDown ? verticalHitPointDown.y : float.MinValue)
                            );
                // After landing the feet snap to the surface; as on the ground, the sensor that
                // supplied the height sets the slope and the moving platform.
                if (internalPosition.y < y) {
                    air = false;
                    internalPosition = new Vector3(internalPosition.x, y, 0.0f);
                    if (verticalSensorsDown && vsd.point.y == y) {
                        slopeDirection  = 1.0f;
                        slopeAngle      = Quaternion.LookRotation(vsd.normal).eulerAngles.x + 90.0f;
                        if (vsd.collider.gameObject.GetComponent<MovingPlatform>() != null) {
                            movingPlatform = vsd.collider.gameObject.GetComponent<MovingPlatform>();
                            movingPlatformLastX = movingPlatform.gameObject.transform.position.x;
                        }
                    } else if (verticalLineSensorsDown && vlsd.point.y == y) {
                        slopeDirection  = -1.0f;
                        slopeAngle      = Quaternion.LookRotation(vlsd.normal).eulerAngles.x + 90.0f;
                        if (vlsd.collider.gameObject.GetComponent<MovingPlatform>() != null) {
                            movingPlatform = vlsd.collider.gameObject.GetComponent<MovingPlatform>();
                            movingPlatformLastX = movingPlatform.gameObject.transform.position.x;
                        }
                    }
                    ysp = 0.0f;
                    // A long terminal-speed fall queues the hard landing effects; otherwise a
                    // normal landing plays a step sound, except on a ladder.
                    if (hardFallTime >= hardLandMinTime) {
                        landShakeNext = true;
                    } else if (!climbing) {
                        Audio.Play(stepSoundPath, 0.0f, stepSoundGroupName);
                    }
                    hardFallTime = 0;
                }
            }
        }

        // When rising, the head is clamped to the lowest ceiling hit and upward speed is
        // cancelled.
        if (air && ysp > 0) {
            if (verticalSensorsUp || verticalLineSensorsUp || verticalHitUp) {
                float y = Mathf.Min(
                            (verticalSensorsUp ? vsu.point.y : float.MaxValue),
                            (verticalLineSensorsUp ? vlsu.point.y : float.MaxValue),
                            (verticalHitUp ? verticalHitPointUp.y : float.MaxValue)
                            );
                // With height 1 and a ceiling hit at y 5.2, the feet end up at 4.2.
                if (internalPosition.y + height > y) {
                    internalPosition = new Vector3(
                            internalPosition.x,
                            y - height,
                            0.0f
                    );
                    ysp = 0.0f;
                }
            }
        }

        // The water test uses a sphere at mid-height, so the body counts as submerged once its
        // centre region overlaps water.
        if (
            Physics.OverlapSphere(
                internalPosition +
                    new Vector3(
                        0.0f,
                        height * 0.5f,
                        0.0f
                    ),
                overlapSphereRadius,
                LayerMaskHelper.OnlyIncluding(Layers.WATER)
            ).Length > 0
        ) {
            // The change is handled only on entry, which sets the one-shot flag used next `Step`.
            if (!water) {
                Audio.Play("Player/sfx_player_enterwater", 0.0f, "default");
                enteredWater = true;
                water = true;
                GameObject particles = Prefabs.Fetch("water_particles");
                particles.transform.position = internalPosition + Vector3.up * height * 0.25f;
                particles.GetComponent<ParticleSystem>().Play();
                if (bubbleParticles != null) bubbleParticles.emissionRate = 2f;

                //TRANSITION TO UNDERWATER AUDIO
                if (PlayerController.GET.player == this) {
                    // Underwater muffling of music, slide and jetpack sounds applies only when
                    // this instance is the controller's current player, and these objects must
                    // exist.
                    GO.Find("music_power").GetComponent<AudioLowPassFilter>().cutoffFrequency = 1000;
                    slide.gameObject.GetComponent<AudioLowPassFilter>().cutoffFrequency = 2000;
                    jetpack.gameObject.GetComponent<AudioLowPassFilter>().cutoffFrequency = 2000;
                }
            }
        } else {
            if (water) {
                // Leaving water arms the exit boost for the next `Step` and restores full audio
                // bandwidth.
                exitedWater = true;
                water = false;

                //TRANSITION TO NORMAL AUDIO
                if (PlayerController.GET.player == this) {
                    GO.Find("music_power").GetComponent<AudioLowPassFilter>().cutoffFrequency = 22000;
                    slide.gameObject.GetComponent<AudioLowPassFilter>().cutoffFrequency = 22000;
                    jetpack.gameObject.GetComponent<AudioLowPassFilter>().cutoffFrequency = 22000;
                }
                if (bubbleParticles != null) bubbleParticles.emissionRate = 0f;
            }
        }

        // Only the first overlapping trigger is activated, and only while no trigger is held.
        // Moving straight from one trigger into another without a gap keeps the first one active.
        if (activateTriggers) {
            Collider[] solidTriggers = Physics.OverlapSphere(
                internalPosition +
                    new Vector3(
                        0.0f,
                        height * 0.25f,
                        0.0f
                    ),
                overlapSphereRadius,
                LayerMaskHelper.OnlyIncluding(Layers.TRIGGER)
            );
            if (solidTriggers.Length > 0) {
                // The first trigger collider must carry a `Trigger` component, since `Activate` is
                // called on the result without a check.
                if (trigger == null) {
                    trigger = solidTriggers[0].gameObject.GetComponent<Trigger>();
                    trigger.Activate(this);
                }
            } else if (trigger != null) {
                // Deactivation happens only once no trigger overlaps at all.
                trigger.Deactivate(this);
                trigger = null;
            }
        }

        // The elevator flag found here drives the upward push on the next `Step`.
        Collider[] elevator = Physics.OverlapSphere(
            internalPosition +
                new Vector3(
                    0.0f,
                    height * 0.5f,
                    0.0f
                ),
            overlapSphereRadius,
            LayerMaskHelper.OnlyIncluding(Layers.ELEVATOR)
        );
        isElevator = elevator.Length > 0;

        // When several ladders overlap, x alignment uses the first collider found.
        if (abilityClimb) {
            Collider[] ladder = Physics.OverlapSphere(
                internalPosition +
                    new Vector3(
                        0.0f,
                        height * 0.5f,
                        0.0f
                    ),
                overlapSphereRadius,
                LayerMaskHelper.OnlyIncluding(Layers.LADDER)
            );
            onLadder = ladder.Length > 0;
            if (onLadder) ladderX = ladder[0].gameObject.transform.position.x;
        }

        // Keeps the graphic at least 2 units inside the camera's horizontal bounds by moving the
        // simulated position, not only the visual.
        if (internalPosition.x - graphicWidth * 0.5f < ChaseCamera.GET.minX + 2) internalPosition = new Vector3(ChaseCamera.GET.minX + 2 + graphicWidth * 0.5f, internalPosition.y, internalPosition.z);
        if (internalPosition.x + graphicWidth * 0.5f > ChaseCamera.GET.maxX - 2) internalPosition = new Vector3(ChaseCamera.GET.maxX - 2 - graphicWidth * 0.5f, internalPosition.y, internalPosition.z);

        // The visual follows the simulated position with about 0.04 seconds of smoothing and no
        // speed limit. The transform may lag slightly, but every ray and sensor uses
        // `internalPosition`.
        transform.position = Vector3.SmoothDamp(
            transform.position,
            internalPosition,
            ref smoothTranslateVelocity,
            smoothTranslateTime,
            float.MaxValue,
            Time.deltaTime
        );
    }
}
