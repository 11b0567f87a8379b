using UnityEngine;

//This class defines the basic movement and member variables for
//objects that move on the screen.

public class MovingObject : MonoBehaviour
{
    //READ write accessible memberes
	protected AdriftGame.ObjectState m_ObjectState;    //Current state of the object
    protected AdriftGame m_pGame;
    protected Bounds m_stScreenBounds;              //Bounding box of the screen
    protected PackedSprite m_pSprite;               //Base sprite
	protected AdriftGame.ObjectType m_ObjectType; 
	
	protected Bounds m_OnscreenBounds;				//Bounds of object that actually intersects with display area
	
	protected bool m_bIsFrozen;						//Is this object frozen
	
	public GameObject m_DyingParticles;

    //Pattern storage
    protected int m_nPattern;
    protected int m_nPosition;

    //Allow enemies to hit more than once before being destroyed
	protected int m_nScoreValue = 1;
    public int m_HP = 1;
	protected float m_fMultiplier = 1.0f;

    //Define forces that will be applied to object
    protected Vector3 position = Vector3.zero;
    protected Vector3 velocity = Vector3.zero;
    protected Vector3 acceleration = Vector3.zero;

	//This function assigns this object to follow a specific pattern
	//The pattern will determine it's start points, how many, and  animations
    public void SetPattern(int pattern, int position)
    {
        m_nPattern = pattern;
        m_nPosition = position;

        float start_y = 0.0f;
        float new_x = 0.0f;
        float new_y = 0.0f;

        switch(pattern)
        {
            case 1://Sine
                start_y = m_stScreenBounds.max.y + m_pSprite.height/2.0f;
                new_x = (m_stScreenBounds.max.x) / 3;
                new_y = start_y;
                //Position 0=upper left; 1 = lower left; 2 = center; 3 = lower right; 4 = upper right
                switch(position)
                {
                case 0: new_x = new_x * -2; new_y += (m_pSprite.height * 2.0f ); break;//Upper left
                case 1: new_x = new_x * -1; new_y += (m_pSprite.height); break;//lower left
                case 2: new_x = 0; break;//center
                case 3: new_x = new_x * 1; new_y += (m_pSprite.height); break;//lower right
                case 4: new_x = new_x * 2; new_y += (m_pSprite.height * 2.0f ); break;//Upper right
                default: break;
                }

                transform.position = new Vector3(new_x, new_y, transform.position.z);
                break;
            case 2://Circle
                start_y = m_stScreenBounds.max.y + m_pSprite.height/2.0f;
                new_x = m_pSprite.width ;
                new_y = start_y;
                 //Position 0=left; 1 = bottom; 2 = top; 3 = center; 4 = right;
                switch(position)
                {
                    case 0: new_x = 0; break;//left
                    case 2: new_y += (m_pSprite.height * 1.50f); break;//top
                    case 1: new_x = 0; new_y += (m_pSprite.height * 3.0f); break;//bottom
                    case 4: new_x = new_x * -1; new_y += (m_pSprite.height * 1.50f); break;//right
                    case 3: new_x = 0; new_y += (m_pSprite.height * 1.50f); break;//center
                    default: break;
                }
                transform.position = new Vector3(new_x, new_y, transform.position.z);
                break;
            case 3://Single line
                start_y = (m_pSprite.height * 1.5f);
                new_x = 0;
                new_y = m_stScreenBounds.max.y + m_pSprite.height/2.0f;
                switch(position)
                {
                case 0: break;//left x, base y
                case 1: new_y += (start_y * 1); break;//Strait1
                case 2: new_y += (start_y * 2); break;//Strait2
                case 3: new_y += (start_y * 3); break;//Strait3
                case 4: new_y += (start_y * 4); break;//Strait4
                default: break;
                }

                transform.position = new Vector3(new_x, new_y, transform.position.z);
                break;
            case 4://Double Line
                start_y = (m_pSprite.height * 1.5f);
                new_x = 0;
                new_y = m_stScreenBounds.max.y + m_pSprite.height/2.0f;
                switch(position)
                {
                case 0: new_x -= (m_pSprite.width); break;//left x, base y //Double1L
                case 1: break;//Double1C
                case 2: new_x += (m_pSprite.width); break;//Double1R //Set XStart x, forcing Sprites appart
                case 3: new_y += (start_y); break;//Double2D
                case 4: new_y += (start_y * 2); break;//Double3D
                default: break;
                }

                transform.position = new Vector3(new_x, new_y, transform.position.z);
                break;
            case 5://G Pattern
                start_y = (m_pSprite.height * 2.0f);
                new_x = (m_pSprite.width * 1.25f);
                new_y = m_stScreenBounds.max.y +  m_pSprite.height/2.0f;
                //Position 0 = left; 1 = center; 2 = right bottom; 3 = top; 4 = top right

                switch(position)
                {
                case 4: new_x *= -1; break;//Right
                case 1: break;//Center
                case 3: new_x = new_x * 2; new_y += (start_y); break;//Right Bottom
                case 2: new_x = 0; new_y += (start_y * 2); break;//Top
                case 0: new_x = new_x * -2; new_y += (start_y); break;//Left Bottom
                default: break;
                }

                transform.position = new Vector3(new_x, new_y, transform.position.z);
                break;
            case 6://O Pattern
                start_y = (m_pSprite.height * 3.0f);
                new_x = (m_stScreenBounds.max.x) / 3;//As * 2
                new_y = m_stScreenBounds.max.y + m_pSprite.height/2.0f;
                //Position 0 = top left; 1 = center left; 2 = center; 3 = center right; 4 = top right

                switch(position)
                {
                    case 0: new_x = new_x * -2; new_y += (start_y); break;//Top Left
                    case 1: new_x = new_x * -2;  break;//Center Left
                    case 2: new_x = 0;  break;//Center
                    case 3: new_x = new_x * 2;  break;//Center Right
                    case 4: new_x = new_x * 2; new_y += (start_y); break;//Top Right
                    default: break;
                }

                transform.position = new Vector3(new_x, new_y, transform.position.z);
                break;
            case 7://L Pattern
                start_y = (m_pSprite.height * 1.5f);
                new_x = (m_stScreenBounds.max.x) / 3;
                new_y = m_stScreenBounds.max.y +  m_pSprite.height/2.0f;
                //Position 0 = left; 1 = center; 2 = right top; 3 = right center; 4 = right bottom

                switch(position)
                {
                    case 0: new_x = new_x * -1; break;//Left
                    case 1: break;//Center
                    case 2: new_x = 0; new_y += (start_y); break;//Right Top
                    case 3: new_y += (start_y * 2); break;//Right Center
                    case 4: new_x = new_x * -1; new_y += (start_y * 2); break;//Right Bottom
                    default: break;
                }

                transform.position = new Vector3(new_x, new_y, transform.position.z);
                break;
            case 8://U Pattern
                start_y = m_stScreenBounds.max.y + m_pSprite.height/2.0f;
                new_x = (m_stScreenBounds.max.x) / 3;
                new_y = start_y;
                //Position 0 = upper left; 1 = bottom center; 2 = upper right; 3 = lower right; 4 = lower left
                switch(position)
                {
                case 0: new_x = new_x * -1; new_y += ( m_pSprite.height ); break;//Upper left
                case 1: new_x = 0; break;//Bottom center
                case 2: new_x = new_x * 1; new_y += (m_pSprite.height ); break;//Upper right
                case 3: break;//Lower right
                case 4: new_x = new_x * -1; break;//Lower left
                default: break;
                }

                transform.position = new Vector3(new_x, new_y, transform.position.z);
                break;
            default: break;
        }
    }
    
	/// <summary>
	/// Awake runs on instantiation, so the game, bounds and sprite exist before SetPattern or Start
	/// read them. Bounds are taken at the object's own z.
	/// </summary>
	void Awake()
    {
		m_pGame = Camera.main.GetComponent<AdriftGame>();
        m_stScreenBounds = m_pGame.GetScreenBounds(transform.position.z);
        m_pSprite = GetComponent<PackedSprite>();
        SetState(AdriftGame.ObjectState.SPAWN);
    }

    //Updated position stored to avoid floating point rounding problems
    public void SetInitialPosition()
    {
        // Call this after any direct write to transform.position, or the next UpdateMovingObject
        // snaps the object back.
        position = transform.position;
    }

    public AdriftGame.ObjectState GetState()
    {
        return m_ObjectState;
    }

    public void SetState(AdriftGame.ObjectState state)
    {
        m_ObjectState = state;
    }

    public AdriftGame.ObjectType GetObjectType()
    {
        return m_ObjectType;
    }

	public virtual Bounds GetBounds()
	{
		// This is recomputed on every call. The field only holds the last result.
		m_OnscreenBounds = m_pGame.GetSpriteOnScreenBounds(gameObject);		
		return m_OnscreenBounds;
	}

    public int GetScoreValue()
    {
        return m_nScoreValue;
    }

    public int GetHP()
    {
        return m_HP;
    }

	public void Freeze(bool freeze)
	{
		m_bIsFrozen = freeze;
	}
	
	public void Hit()
	{
		// This depends on enum order. Objects already DYING or later ignore hits, so the destroyed
		// callback fires at most once.
		if (GetState() >= AdriftGame.ObjectState.DYING)
		{
			return;
		}
			
		if (m_HP > 0)
		{
			m_HP--;
		}
	
		// An object with HP already 0 dies on its first hit. HP 2 takes one hit to return to ALIVE
		// and a second to die.
		if (m_HP == 0)
		{
			SetState(AdriftGame.ObjectState.DYING);
			m_pGame.InvaderDestroyedCallback(gameObject, m_fMultiplier);
		}
		else
		{
			// Returning to ALIVE also clears TOUCHED and TARGETED.
			SetState(AdriftGame.ObjectState.ALIVE);
		}
	}
	
	public void SetMultiplier(float multiplier)
	{
		m_fMultiplier = multiplier;
	}

	protected void SpawnDyingParticles()
	{
		if(m_DyingParticles)
		{
			Vector3 pos = transform.position;
			pos.z -= 0.1f;
				
			Instantiate(m_DyingParticles, pos, Quaternion.identity);
		}
	}
	
    protected void UpdateMovingObject()
    {
        // Velocity is updated before position, both scaled by frame time.
        velocity += acceleration * Time.deltaTime;
        position += velocity * Time.deltaTime;
        transform.position = position;
    }

	protected void CheckIfMissed(bool missed)
	{
  		// Fires only once the object is a full sprite height below the bottom edge. The object
  		// becomes DEAD whether or not the miss is charged.
  		if(transform.position.y + m_pSprite.height < m_stScreenBounds.min.y)
		{	
			//Since these wave around a bit we want to make sure they actually went by
			Bounds spriteBounds = gameObject.renderer.bounds;
			Bounds screenBounds = m_pGame.GetScreenBounds(transform.position.z);

			
			// An object that has left past a side edge counts as gone, not as a miss.
			bool bOutOfBounds = spriteBounds.max.x < screenBounds.min.x || spriteBounds.min.x > screenBounds.max.x; 

		    SetState(AdriftGame.ObjectState.DEAD);
			
			if (missed && !bOutOfBounds)
			{
				// The -100 is charged only when the caller asks for it and the sprite still
				// overlaps the screen horizontally.
				m_pGame.HitOrMiss(this, -100);
			}
		}
	    
	}
	
	protected void CheckShield()
	{
		Shield shield = m_pGame.GetShield();
		
		// Shield contact counts only while the shield is up. It triggers as soon as the object's
		// lowest edge dips below the shield's top.
		if (shield.GetShieldState())
		{
			Bounds objBounds = gameObject.renderer.bounds;		
			if (objBounds.min.y < shield.renderer.bounds.max.y)
			{	
				AdriftGame.ObjectType type = GetObjectType();
				
				// A dropper set to DYING would split into mines on the next update, so it is
				// destroyed directly instead.
				if (type == AdriftGame.ObjectType.MINE_DROPPER)
				{
					((MineDropper)this).DestroyNoChildren();
				}
				else
				{
					SetState(AdriftGame.ObjectState.DYING);
				}
				
				// This path never goes through Hit, so InvaderDestroyedCallback is not called for
				// shield contact.
				m_pGame.InvaderHitShield(this);
			}
		}
	}
	
    protected void CheckIfOffscreen()
    {
        // Each edge allows a margin of one full sprite width or height before the object is
        // dropped.
        bool offTheLeftEdge = transform.position.x + m_pSprite.width < m_stScreenBounds.min.x;
        bool offTheRightEdge = transform.position.x - m_pSprite.width > m_stScreenBounds.max.x;
        bool offTheBottom = transform.position.y + m_pSprite.height < m_stScreenBounds.min.y;
        bool offTheTop = transform.position.y - m_pSprite.height > m_stScreenBounds.max.y;

        if (offTheLeftEdge || offTheRightEdge || offTheBottom || offTheTop)
        {
            /* if it's really far away, we don't need to keep updating it */
            SetState(AdriftGame.ObjectState.DEAD);
        }
    }

    /// <summary>
    /// Returns radians measured from +x. (1,1) gives PI/4, (-1,1) gives 3PI/4, and (1,-1) gives
    /// 7PI/4. A zero vector gives NaN.
    /// </summary>
    protected float FindAngle(Vector3 moveVector)
    {
        float out_angle = 0;

        if (moveVector.x/moveVector.y < 0)
        {
            /* it's pointing left */
            out_angle = Mathf.Atan(Mathf.Abs(moveVector.x/moveVector.y)) + (Mathf.PI/2);
            if (moveVector.y < 0)
                out_angle += Mathf.PI;
        }
        else
        {
            out_angle = Mathf.Atan(moveVector.y / moveVector.x);
            if (moveVector.x < 0)
                out_angle += Mathf.PI;
        }

        return out_angle;
    }

}
