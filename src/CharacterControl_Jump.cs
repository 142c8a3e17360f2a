/*
 * Runs the jump minigame's character. It moves forward, easing its speed toward aimSpeed, and
 * jumps on touch or left click, with extra mid-air jumps allowed inside a time window. Update
 * advances x, lets CheckStartJump start jumps, and computes the arc height. It then uses
 * CheckHitPlatform to land, keep flying, or fall from the apex of a virtual arc when the ground
 * ends. A landing stops the character unless a spring relaunches it. UpdateControl draws it at a
 * fixed 20% of screen width, turning it by rotation about an offset centre.
 */
using System;
using UnityEngine;

public class CharacterControl_Jump : CharacterControl
{
    public const float ROT_CHANCE = 0.3f;
    public const float JUMP_HALF_TIME_T = 0.5f;
    public const float JUMP_HEIGHT_S = 0.5f;
    public const float JUMP_ACCEL_A = 4.0f;
    public const float JUMP_START_SPEED_U = 2.0f;
    public const float DOUBLE_JUMP_CUT = 1.75f;
    public const float FALL_CUT = 0.6f;
    public const float DOUBLE_JUMP_START = 0.25f;
    public const float X_POS = 0.2f;
    public const float PLATFORM_BOUNDS = 0.01f;
    
    public JumpScreen screen;
    public Vector2 position;
    public Vector2 centreOffset;
    public float rotation;
    public float speed;
    public float jumpStartPos = 0.2f;
    public float aimSpeed = 0.5f;
    public float accel = 0.2f;
    public float currentJumpTime = -1;
    public float rotThisTime = 0;
    public float halfSize = 0.1f;
    public int numJumps = 0;
    public float rotOffset = 0;
    public float platformAdjust = 0.088f;
    public float platformExtraWidth = 0.02f;
    public float skateHeightOffset = 0.01f;
    
    public CharacterControl_Jump(Character ch, JumpScreen scr)
        : base(ch)
    {
        screen = scr;
        Reset();
    }

    public Boolean Going
    {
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

        // jumpStartPos, accel and the character size all take X_POS's value of 0.2 here.
        jumpStartPos = X_POS;
        aimSpeed = 0.5f;
        speed = 0;
        accel = X_POS;
        currentJumpTime = -1;
        rotThisTime = 0;
        halfSize = 0.1f;

        platformExtraWidth = 0.02f;

        numJumps = 0;
        
        theChar.SetSizeFromHeight(X_POS);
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
        // The clock is set to the apex time and jumpStartPos to half a unit below, so the height
        // formula gives exactly position.y (y − 0.5 + 2·0.5 − 2·0.25 = y). Walking off a ledge
        // therefore begins as a fall from rest. numJumps 0 narrows the air-jump window in
        // CheckStartJump.
        currentJumpTime = JUMP_HALF_TIME_T;
        rotThisTime = 0;
        jumpStartPos = position.y - JUMP_HEIGHT_S;
        numJumps = 0;
    }
    
    public void StartJump(int forceJumps = -1)
    {
        // Folds the current angle into −π..π so Update can fade it out over the first half of the
        // new jump instead of snapping upright.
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
        // numJumps is read before callers update it, so the spin choice uses the count from before
        // this jump. A rotThisTime of ±1 gives a half turn at the apex and a full turn by t 1.
        if(UnityEngine.Random.value < ROT_CHANCE || numJumps > 0)
        {
            if(UnityEngine.Random.value < 0.5f)
            {
                rotThisTime = -1f;
            }
            else
            {
                rotThisTime = 1f;
            }
        }
        else
        {
            rotThisTime = 0f;
        }
        jumpStartPos = position.y;
        
        theChar.type.PlayNoiseRandomPitch(game.JUMP_SFX_VOLUME);

        if(forceJumps >= 0)
        {
            numJumps = forceJumps;
        }
    }

    /// <summary>
    /// Returns the platform top plus platformAdjust for the first platform whose widened span
    /// contains x while the step from position.y down to check passes its surface; otherwise it
    /// returns −1. Unlike the climb control, there is no height floor. When standing at surface +
    /// 0.01, the probe at −0.02 lands below surface + 0.01, so the same platform is found again
    /// every frame.
    /// </summary>
    public float CheckHitPlatform(float check)
    {
        Platform[] platforms = game.jumpScreen.platforms;
        
        for(int i = 0; i < JumpScreen.NUM_PLATFORMS; ++i)
        {
            if(platforms[i] == null) continue;

            Platform p = platforms[i];
            if(position.x > p.position.x - platformExtraWidth && position.x < p.position.x + p.width + platformExtraWidth)
            {
                float checker = p.position.y + platformAdjust;
                if(position.y > checker && check < checker + PLATFORM_BOUNDS && position.y > check)
                {
                    return checker;
                }
            }
        }
        for(int i = 0; i < JumpScreen.NUM_PLATFORMS; ++i)
        {
            if(platforms[i] == null) continue;

            Platform p = platforms[i];
            if(position.x > p.position.x - platformExtraWidth && position.x < p.position.x + p.width + platformExtraWidth)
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
        // No jump input is accepted until x passes 0.3.
        if(position.x < 0.3f)
            return;

        // GetMouseButton reports a held button, so keeping the touch or button down re-jumps as
        // soon as a window opens.
        if(Input.touchCount > 0 || Input.GetMouseButton(0))
        {
            // In the air, another jump is allowed from 0.25 s into the current arc until jumpCut,
            // up to 2 + ExtraJumps jumps. After a jump, numJumps is at least 1 and the window
            // closes at 1.75 s. After StartFall, numJumps is 0, the clock starts at 0.5 and the
            // window closes at 0.6, which leaves about a tenth of a second to jump after leaving a
            // ledge.
            if(currentJumpTime >= 0)
            {
                float jumpCut = DOUBLE_JUMP_CUT;
                if(numJumps < 1)
                {
                    jumpCut = FALL_CUT;
                }
			    
                int maxJumps = 2 + game.jumpScreen.ExtraJumps();
                if(currentJumpTime > DOUBLE_JUMP_START && currentJumpTime < jumpCut && numJumps < maxJumps)
                {
                    StartJump();
                    numJumps++;
                }
            }
            else
            {
                // On the ground a jump always starts and counts as the first.
                StartJump();
                numJumps = 1;
            }
        }
    }
    
    public override void Cleanup()
    {
        base.Cleanup();
    }

    public void UpdateControl()
    {
        float size = halfSize * (float)Screen.height;
        Vector2 offset = new Vector2(centreOffset.x * size, centreOffset.y * size);

        float cos = Mathf.Cos(rotation);
        float sin = Mathf.Sin(rotation);
        
        Vector2 rotatedOffset = new Vector2((offset.x*cos - offset.y*sin), offset.x*sin + offset.y*cos);
        // The character is drawn at a fixed 20% of screen width. position.x only feeds collision
        // and the 0.3 input gate.
        Vector2 centre = new Vector2(X_POS * (float)Screen.width, (1-position.y) * (float)Screen.height);
        Vector2 screenPos = centre + rotatedOffset;

        theChar.position = new Vector2(screenPos.x / (float)Screen.width, screenPos.y / (float)Screen.height + skateHeightOffset);
        theChar.rotation = rotation;
    }

    public void PausedUpdate()
    {
        UpdateControl();
        // Redraws the current pose and passes zero elapsed to the base update, so nothing advances
        // while paused.
        base.Update(0f);
    }

    // Update is called once per frame
    public override void Update(float elapsed)
    {
        if(Going)
        {
            // x moves with last frame's speed; the speed easing happens at the end of the frame.
            position.x += elapsed * speed;

            float newHeight = position.y;
            float newRotation = 0;
            
            CheckStartJump();
            if(currentJumpTime >= 0)
            {
                currentJumpTime += elapsed;
                // A fixed arc with no jumpMod: it peaks 0.5 above the start at t 0.5 and is back
                // at the start height at t 1.
                newHeight = jumpStartPos + JUMP_START_SPEED_U * currentJumpTime - 0.5f*JUMP_ACCEL_A*currentJumpTime*currentJumpTime;
                newRotation = (float)Math.PI * currentJumpTime * rotThisTime / JUMP_HALF_TIME_T;
                if(currentJumpTime < JUMP_HALF_TIME_T)
                {
                    newRotation += rotOffset*(JUMP_HALF_TIME_T - currentJumpTime)/JUMP_HALF_TIME_T;
                }
            }
            else if(currentJumpTime < 0)
            {
                // When standing, this probes 0.02 below to check that a platform is still
                // underfoot.
                newHeight = position.y - 0.02f;
            }
            rotation = newRotation;
            
            float hitPlatform = CheckHitPlatform(newHeight);

            if(hitPlatform < 0)
            {
                if(currentJumpTime >= 0)
                {
                    position.y = newHeight;
                }
                else
                {
                    // The ground has ended, so a fall starts from the apex and advances by this
                    // frame.
                    StartFall();
                    currentJumpTime += elapsed;
                }
            }
            else
            {
                // A landing snaps 0.01 above the surface. The character stays grounded unless a
                // spring relaunches it as a first jump.
                currentJumpTime = -1;
                position.y = hitPlatform + PLATFORM_BOUNDS;

                if(game.jumpScreen.CheckSpring())
                {
                    StartJump();
                    numJumps = 1;
                }
            }
            
            // Speed eases toward aimSpeed by accel per second without overshooting. From 0 with
            // accel 0.2, half a second gives 0.1, and it reaches 0.5 after 2.5 s.
            if(speed < aimSpeed)
            {
                speed += elapsed * accel;
                if(speed > aimSpeed)
                    speed = aimSpeed;
            }
            else if(speed > aimSpeed)
            {
                speed -= elapsed * accel;
                if(speed < aimSpeed)
                    speed = aimSpeed;
            }
        }
        
        UpdateControl();
        base.Update(elapsed);
    }
}
