/*
 * Simulates the climb minigame's bouncing character in normalised units. Each landing on a
 * platform starts another jump at once, the height follows a fixed parabola scaled by jumpMod, and
 * tilt or mouse buttons set the sideways speed. Update advances x, computes the candidate height,
 * and asks CheckHitPlatform whether that step crosses a platform surface; it then lands and
 * bounces, keeps flying, or starts a fall. StartJump also raises the climb screen's shared
 * heightLocked, and platforms below that height stop counting. UpdateControl converts the state
 * into the character's screen position and rotation, and PausedUpdate reuses it without advancing
 * anything.
 */
using System;
using UnityEngine;

public class CharacterControl_Climb : CharacterControl
{
    public const float ACCEL_MULT = 2.2f;
    public const float ROT_CHANCE = 0.3f;
    public const float JUMP_HALF_TIME_T = 0.5f;
    public const float JUMP_HEIGHT_S = 0.5f;
    public const float JUMP_ACCEL_A = 4.0f;
    public const float JUMP_START_SPEED_U = 2.0f;
    public const float DOUBLE_JUMP_CUT = 1.75f;
    public const float FALL_CUT = 0.6f;
    public const float DOUBLE_JUMP_START = 0.25f;
    public const float X_POS = 0.5f;
    public const float PLATFORM_BOUNDS = 0.01f;
    
    public ClimbScreen screen;
    public Vector2 position;
    public Vector2 centreOffset;
    public float rotation;
    public float speed;
    public float jumpStartPos = 0.2f;
    public float aimSpeed = 1.2f;
    public float accel = 0.2f;
    public float currentJumpTime = -1;
    public float rotThisTime = 0;
    public float halfSize = 0.1f;
    public int numJumps = 0;
    public float rotOffset = 0;
    public float platformAdjust = 0.088f;
    public float platformExtraWidth = 0.02f;
    public float jumpMod = 1.0f;
    public float skateHeightOffset = 0.01f;
    public float checkHeight = 0;
    
    public CharacterControl_Climb(Character ch, ClimbScreen scr)
        : base(ch)
    {
        screen = scr;
        Reset();
    }

    public Boolean Going
    {
        // Going reads and writes the character's own moving flag. It reads false when there is no
        // character.
        set { theChar.moving = value; }
        get { return theChar != null ? theChar.moving : false; }
    }

    public int CurrentType
    {
        get { return theChar.type.typeId; }
    }
    
    public int CurrentCharID
    {
        get { return theChar.charId; }
    }
    
    public void Reset()
    {
        centreOffset = new Vector2(-0.7f, -1.2f);

        jumpStartPos = 0.2f;
        aimSpeed = 1.2f;
        speed = 0;
        accel = 0.2f;
        currentJumpTime = -1;
        rotThisTime = 0;
        halfSize = 0.1f;

        platformExtraWidth = 0.02f;

        numJumps = 0;
        jumpMod = 1.0f;
        
        theChar.SetSizeFromHeight(0.2f);
        theChar.characterZ = -30;

        skateHeightOffset = 0.012f * game.ScreenWidOverH();
    }
    
    public override void Initialise()
    {
        base.Initialise();
        
        if(theChar != null)
        {
            Reset();
            theChar.StartRendering(true, 5);
        }
    }
    
    public void StartFall()
    {
        currentJumpTime = JUMP_HALF_TIME_T;
        rotThisTime = 0;
        // The clock starts at the apex time and jumpStartPos sits half a unit below, so with
        // jumpMod 1 the height formula in Update gives exactly position.y (y − 0.5 + 2·0.5 −
        // 0.5·4·0.25 = y). The fall therefore begins from rest.
        jumpStartPos = position.y - JUMP_HEIGHT_S;
        numJumps = 0;
    }
    
    public void StartJump(int forceJumps = -1)
    {
        // C# % keeps the sign of the dividend, so the remainder lies in (−2π, 2π), and the two
        // branches fold it into −π..π. For a rotation of 4.0 the remainder is 4.0, which becomes
        // about −2.28. Update fades this offset out over the first half of the jump, so the new
        // spin starts from the current angle.
        rotOffset = rotation % (float)(Math.PI * 2);
        if(rotOffset > Math.PI)
        {
            rotOffset -= (float)(Math.PI * 2);
        }
        else if(rotOffset < -Math.PI)
        {
            rotOffset += (float)(Math.PI * 2);
        }
        currentJumpTime = 0;
        // Once a landing in Update has set numJumps to 1, every later call takes the spin branch.
        // A rotThisTime of ±1.5 gives 1.5π of turn by the apex.
        if(UnityEngine.Random.value < ROT_CHANCE || numJumps > 0)
        {
            if(UnityEngine.Random.value < 0.5f)
            {
                rotThisTime = -1.5f;
            }
            else
            {
                rotThisTime = 1.5f;
            }
        }
        else
        {
            rotThisTime = 0f;
        }
        jumpStartPos = position.y;
        
        theChar.type.PlayNoiseRandomPitch(game.JUMP_SFX_VOLUME);

        // Raises the shared heightLocked floor to 0.2 below the take-off height and never lowers
        // it. CheckHitPlatform ignores platforms at or below this floor, so after a jump from 1.0
        // nothing at 0.8 or lower can be landed on.
        float checkPos = position.y - 0.2f;
        if(game.climbScreen.heightLocked < checkPos)
        {
            game.climbScreen.heightLocked = checkPos;
        }

        // The rocket check comes first, so it wins when both apply. jumpMod scales both terms of
        // the height formula, which keeps the apex at 0.5 s but multiplies its height: 0.5 becomes
        // 2.5 with 5.0, or 0.9 with 1.8.
        if(game.climbScreen.CheckRocketJump())
        {
            jumpMod = 5.0f;
        }
        else if(game.climbScreen.CheckSpring())
        {
            jumpMod = 1.8f;
        }
        else
        {
            jumpMod = 1.0f;
        }
        
        // forceJumps is applied after the spin choice, so it only affects later jumps.
        if(forceJumps >= 0)
        {
            numJumps = forceJumps;
        }
    }

    /// <summary>
    /// Returns the landing height (platform top plus platformAdjust) of the first platform, in
    /// array order, that the body is crossing downward, or −1 when there is none. A platform
    /// qualifies when it is above heightLocked, x lies within its width widened by
    /// platformExtraWidth on each side, and the step from position.y to check goes from above the
    /// surface to below surface + PLATFORM_BOUNDS.
    /// </summary>
    public float CheckHitPlatform(float check)
    {
        Platform[] platforms = game.climbScreen.platforms;
        
        for(int i = 0; i < ClimbScreen.NUM_PLATFORMS; ++i)
        {
            if(platforms[i] == null) continue;

            Platform p = platforms[i];
            if(p.position.y > game.climbScreen.heightLocked && position.x > p.position.x - platformExtraWidth  && position.x < p.position.x + p.width + platformExtraWidth)
            {
                float checker = p.position.y + platformAdjust;
                if(position.y > checker && check < checker + PLATFORM_BOUNDS && position.y > check)
                {
                    return checker;
                }
            }
        }

        return -1f;
    }
    
    public void CheckStartJump()
    {
        // no input here for now
    }
    
    public override void Cleanup()
    {
        base.Cleanup();
    }

    public void UpdateControl()
    {
        // halfSize is a fraction of screen height. On a 1000-pixel-high screen, size is 100 and
        // the (−0.7, −1.2) offset becomes (−70, −120) pixels. Rotating that offset swings the
        // drawn position around the centre as the character spins.
        float size = halfSize * (float)Screen.height;
        Vector2 offset = new Vector2(centreOffset.x * size, centreOffset.y * size);

        float cos = Mathf.Cos(rotation);
        float sin = Mathf.Sin(rotation);
        float posOffset = game.PosYOffset();
        float pos = position.y - posOffset;    // makes sure climb goes to top of screen with offset height
        
        Vector2 rotatedOffset = new Vector2((offset.x*cos - offset.y*sin), offset.x*sin + offset.y*cos);
        // The x anchor is fixed at half the screen width, and position.x only enters collision
        // tests. Height is flipped here, so a larger pos gives a smaller screen y.
        Vector2 centre = new Vector2(X_POS * (float)Screen.width, (1-pos) * (float)Screen.height);
        Vector2 screenPos = centre + rotatedOffset;
        
        theChar.position = new Vector2(screenPos.x / (float)Screen.width, screenPos.y / (float)Screen.height + skateHeightOffset);
        theChar.rotation = rotation;
    }

    public void PausedUpdate()
    {
        UpdateControl();
        // Redraws at the current pose and passes zero elapsed to the base update, so nothing
        // advances while paused.
        base.Update(0f);
    }

    // Update is called once per frame
    public override void Update(float elapsed)
    {
        if(Going)
        {
            // x moves with the speed chosen on the previous frame; this frame's input only sets
            // speed at the end.
            position.x += elapsed * speed;

            float newRotation = 0;

			checkHeight = position.y;
			CheckStartJump();
            if(currentJumpTime >= 0)
            {
                currentJumpTime += elapsed;
                // The height follows start + u·t − ½·a·t², scaled by jumpMod. With u 2 and a 4 it
                // peaks half a unit above the start at t 0.5 and returns to the start height at t
                // 1.
                checkHeight = jumpStartPos + jumpMod * JUMP_START_SPEED_U * currentJumpTime - jumpMod * 0.5f*JUMP_ACCEL_A*currentJumpTime*currentJumpTime;
                // The spin grows linearly and reaches π·rotThisTime at the apex. The rotOffset
                // term fades from its full value at t 0 to nothing at t 0.5.
                newRotation = (float)Math.PI * currentJumpTime * rotThisTime / JUMP_HALF_TIME_T;
                if(currentJumpTime < JUMP_HALF_TIME_T)
                {
                    newRotation += rotOffset*(JUMP_HALF_TIME_T - currentJumpTime)/JUMP_HALF_TIME_T;
                }
            }
            else if(currentJumpTime < 0)
            {
                // When not jumping, this probes 0.02 below to see whether a platform is still
                // underfoot.
                checkHeight = position.y - 0.02f;
            }
            rotation = newRotation;
			
            float hitPlatform = CheckHitPlatform(checkHeight);

            if(hitPlatform < 0)
            {
                if(currentJumpTime >= 0)
                {
                    position.y = checkHeight;
                }
                else
                {
                    // Nothing is underfoot, so a fall begins from the apex and advances by this
                    // frame so that it moves at once.
                    StartFall();
                    currentJumpTime += elapsed;
                }
            }
            else
            {
                // A landing snaps 0.01 above the surface and bounces straight away. numJumps is
                // set after StartJump, so it only affects the next bounce's spin choice.
                currentJumpTime = -1;
                position.y = hitPlatform + PLATFORM_BOUNDS;
                
                StartJump();
                numJumps = 1;
            }
            
            // Tilt sets the speed at 2.2 per unit of accelerometer x. The right mouse button
            // forces +aimSpeed and the middle button forces −aimSpeed; the middle button wins if
            // both are held. The result is clamped to ±aimSpeed, so a tilt of 0.8 (1.76) becomes
            // 1.2.
            float newSpeed = ACCEL_MULT * Input.acceleration.x;
            if(Input.GetMouseButton(1))
            {
                newSpeed = aimSpeed;
            }
            if(Input.GetMouseButton(2))
            {
                newSpeed = -aimSpeed;
            }
            speed = newSpeed;
            if(speed < -aimSpeed)
            {
                speed = -aimSpeed;
            }
            else if(speed > aimSpeed)
            {
                speed = aimSpeed;
            }
        }
        
        UpdateControl();
        base.Update(elapsed);
    }
}
