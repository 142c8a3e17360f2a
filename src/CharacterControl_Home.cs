/*
 * Drives a character wandering a home screen. It rests for a random time, walks to a random point
 * inside the min/max box at a random speed, tells the screen when it arrives, then rests again;
 * positions are fractions of the screen. Update moves it, places the sprite, and counts down to an
 * occasional thought bubble chosen from its needs. The thought lists are loaded from config on
 * first use.
 */
using System;
using Priralin;
using UnityEngine;

public class CharacterControl_Home : CharacterControl
{
    public const float MIN_THOUGHT_TIME = 4.0f;
    public const float MAX_THOUGHT_TIME = 30.0f;
    
    private ThoughtData thoughts;
    public FixedScreen screen;
    public float minX = 0.25f;
    public float maxX = 0.75f;
    public float minY = 0.5f;
    public float maxY = 0.95f;
    public Vector2 charPos = new Vector2(0, 0);
    public Vector2 targetPos = new Vector2(0, 0);
    public float timer;
    public float minStillTime = 5;
    public float maxStillTime = 60;
    public float moveSpeed = 0.1f;
    public float minMoveSpeed = 0.02f;
    public float maxMoveSpeed = 0.2f;
    public bool moving;
    public float thoughtTimer;
    
    public CharacterControl_Home(Character ch, FixedScreen scr)
        : base(ch)
    {
        screen = scr;
    }
    
    public Vector2 GetRandomPosition()
    {
        Vector2 pos = new Vector2();
        pos.x = UnityEngine.Random.Range(minX, maxX);
        pos.y = UnityEngine.Random.Range(minY, maxY);
        return pos;
    }
    
    // Use this for initialization
    public override void Initialise()
    {
        // minY is 0.2 screen widths expressed as a fraction of height: 0.1125 on a 1080×1920
        // screen.
        minY = 0.2f * (float)Screen.width / (float)Screen.height;
        charPos = GetRandomPosition();
        if(theChar != null)
        {
            UpdateCharPos();
            theChar.StartRendering(true, 5);
            timer = UnityEngine.Random.Range(minStillTime, maxStillTime);
        }
        thoughtTimer = UnityEngine.Random.Range(2.0f, MAX_THOUGHT_TIME / 2);
    }
    
    public override void Cleanup()
    {
        if(theChar != null)
        {
            theChar.StopRendering();
        }
        base.Cleanup();
    }
    
    public void StartMoveSW(Vector2 pos)
    {
        // Converts a y given in screen-width units into a height fraction (0.5 becomes 0.28125 on
        // 1080×1920). It skips the box clamping that StartMove applies.
        pos.y *= (float)Screen.width / (float)Screen.height;
        StartMoveForce(pos);
    }
    
    public void StartMove(Vector2 pos)
    {
        if(pos.x > maxX) pos.x = maxX;
        if(pos.x < minX) pos.x = minX;
        if(pos.y > maxY) pos.y = maxY;
        if(pos.y < minY) pos.y = minY;
        
        StartMoveForce(pos);
    }

    public void StartMoveForce(Vector2 pos)
    {
        targetPos = pos;
        // Commanded moves always use the top speed, unlike wanders, which pick a random speed.
        moveSpeed = maxMoveSpeed;

        moving = true;
        theChar.movingSpeed = 2.0f;

    }

    public void UpdateMovement(float elapsed)
    {
        // The rest timer only runs while it is positive. A wander starts only if the timer expires
        // while no move is under way; the arrival of a forced move restarts the timer in any case.
        if(timer > 0)
        {
            timer -= elapsed;
            if(timer <= 0 && !moving)
            {
                targetPos = GetRandomPosition();
                moving = true;
                moveSpeed = UnityEngine.Random.Range(minMoveSpeed, maxMoveSpeed);
                theChar.movingSpeed = 1.5f;
            }
        }
        if(moving)
        {
            Vector2 move = targetPos - charPos;
            float dist = move.magnitude;
            float moveDist = moveSpeed * elapsed;
            // When the remaining distance is under this frame's step (for example 0.1 × 0.02 s =
            // 0.002), the step is cut so the character lands exactly on the target. The rest timer
            // then restarts and the screen is told. A zero-length move normalises to zero, so the
            // character stays put.
            if(dist < moveDist)
            {
                moveDist = dist;
                moving = false;
                
                theChar.movingSpeed = 8.0f;

                timer = UnityEngine.Random.Range(minStillTime, maxStillTime);

                screen.CharacterMoveFinished(this);
            }
            move.Normalize();
            charPos += move * moveDist;
        }
    }
    
    public void UpdateCharPos()
    {
        // charPos lies half a width to one side of theChar.position and a full height beyond it. Z
        // runs from 10 at y 0 down to 0.5 at maxY 0.95.
        theChar.position = charPos;
        theChar.position.y -= theChar.heightPerc;
        theChar.position.x -= 0.5f * theChar.widPerc;
        theChar.characterZ = 10 - (charPos.y * 10);
    }
    
    public String ChooseThought()
    {
        String[] thoughtArray = thoughts.happyThoughts;
        // Hunger outranks boredom, which outranks tiredness. Low energy picks tired thoughts only
        // half the time and happy ones otherwise.
        if(theChar.fed < 0.2f)
        {
            thoughtArray = thoughts.hungryThoughts;
        }
        else if(theChar.fun < 0.2f)
        {
            thoughtArray = thoughts.boredThoughts;
        }
        else if(theChar.energy < 0.1f)
        {
            if(0.5f > UnityEngine.Random.value) thoughtArray = thoughts.tiredThoughts;
        }
        
        int num = UnityEngine.Random.Range(0, thoughtArray.Length);
        return thoughtArray[num];
    }
    
    public void UpdateThoughts(float elapsed)
    {
        if(theChar.currentThought == null)
        {
            // The countdown runs only while no thought is showing.
            if(thoughtTimer > 0)
            {
                thoughtTimer -= elapsed;
            }
            else
            {
                // The config is parsed once with LitJson. If the text is empty, the method returns
                // with the timer still expired, so it retries on the next frame.
                if(thoughts == null)
                {
                    String json = Content.LoadText("Config/ThoughtConfig");
                    thoughts = null;
                    if(json != null && json.Length > 0)
                    {
                        thoughts = LitJson.JsonMapper.ToObject<ThoughtData>(json);
                    }
                    else
                    {
                        return;
                    }
                }
                
                theChar.currentThought = new ThoughtBubble(theChar, ChooseThought());
                thoughtTimer = UnityEngine.Random.Range(MIN_THOUGHT_TIME, MAX_THOUGHT_TIME);
            }

        }
    }
    
    // Update is called once per frame
    public override void Update(float elapsed)
    {
        UpdateMovement(elapsed);
        UpdateCharPos();
        UpdateThoughts(elapsed);
        
        base.Update(elapsed);
    }
}
