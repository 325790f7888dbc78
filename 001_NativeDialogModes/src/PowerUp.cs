/*
 * Drives one power-up button for one player. The constructor finds the button and FX objects for
 * the given slot and player, keeps their animation components, and shows the power-up's icon
 * frame. AnimateButton then moves the pair between enabled, disabled, cooling-down and default
 * looks, setting available as it goes. CoolDownTime turns a power-up ID into seconds, using fixed
 * values for some IDs and a linear formula over powerUpWeights for the rest.
 */
using UnityEngine;
using System.Collections;

public class PowerUp
{
	#region WEIGHTS_
	/// <summary>
	/// One weight per power-up ID, 0 to 14; CoolDownTime reads it only for IDs that have no fixed
	/// cool-down.
	/// </summary>
	public static int[] powerUpWeights = { 6, 12, 2, 4, 9, 6, 5, 14, 9, 12, 8, 12, 10, 12, 9};
	#endregion

	public bool available;

	
    public bool isCoolingDown;


    /// <summary>
    /// Frame index into the active and inactive icon strips, so each power-up shows its own icon.
    /// </summary>
    protected int puIndex;
    protected AnimationXMLComponentEnhanced animacionBacteria;
    protected AnimationXMLComponentEnhanced animationXMLComponent;
    protected AnimationXMLComponentEnhanced animationFXComponent;
	protected ArrayList ballArray;
	protected string player;
	protected Texture scratchMainTexture;
	protected Texture scratchAlphaTexture;

    private void Start()
    {
        animacionBacteria = GameObject.Find("MenPrin Play").GetComponent("AnimationXMLComponentEnhanced") as AnimationXMLComponentEnhanced;
        animacionBacteria.Play("default", 0);
    }

    /// <summary>
    /// buttonIndex 0, 1 or 2 picks the slot's object names; any other value sets neither animation
    /// field, so the ShowFrame call below hits a null reference. Any player other than "Player1"
    /// gets the Player2 objects.
    /// </summary>
    public PowerUp(string player, int buttonIndex, int puIndex)
    {
        this.puIndex = puIndex;
		this.player = player;	
        switch (buttonIndex)
        {
            case 0:
                if ("Player1"==player)
                {
                    SetAnimationComponent("PowerUpButton1_Player1");
                    SetAnimationFXComponent("PowerUpFX1_Player1");
                }
                else
                {
                    SetAnimationComponent("PowerUpButton1_Player2");
                    SetAnimationFXComponent("PowerUpFX1_Player2");
                }
                break;
            case 1:
                if ("Player1"==player)
                {
                    SetAnimationComponent("PowerUpButton2_Player1");
                    SetAnimationFXComponent("PowerUpFX2_Player1");
                }
                else
                {
                    SetAnimationComponent("PowerUpButton2_Player2");
                    SetAnimationFXComponent("PowerUpFX2_Player2");
                }
                break;
            case 2:
                if ("Player1"==player)
                {
                    SetAnimationComponent("PowerUpButton3_Player1");
                    SetAnimationFXComponent("PowerUpFX3_Player1");
                }
                else
                {
                    SetAnimationComponent("PowerUpButton3_Player2");
                    SetAnimationFXComponent("PowerUpFX3_Player2");
                }
                break;
        }

        animationXMLComponent.ShowFrame("active_powerups", puIndex);

    }


    public void EnablePowerUpButton()
    {
    }

    public void DisablePowerUpButton()
    {
    }

    public void GetButtonDown()
    {
    }

	private void SetAnimationFXComponent(string name)
    {
        // If no active object has this name, Find returns null and the GetComponent call throws.
        animationFXComponent = GameObject.Find(name).GetComponent("AnimationXMLComponentEnhanced") as AnimationXMLComponentEnhanced;
    }

    private void SetAnimationComponent(string name)
    {
        animationXMLComponent = GameObject.Find(name).GetComponent("AnimationXMLComponentEnhanced") as AnimationXMLComponentEnhanced;
    }
	
	public virtual void StartPowerUp()
	{
	}

    public void AnimateButton(string animationName)
    {
        // EnableButton and DisableButton touch only the FX overlay, while CoolingDown and Default
        // touch only the icon. Only EnableButton sets available to true; an unknown name changes
        // nothing.
        switch (animationName)
        {
            case "EnableButton":
                animationFXComponent.Stop();
                animationFXComponent.PlayQueued("full_charged", 4);
                animationFXComponent.PingPong("glow", 6);
                available = true;
                break;
            case "DisableButton":
                animationFXComponent.Stop();
                animationFXComponent.ShowFrame("default", 0);
                available = false;
                break;
            case "CoolingDown":
                animationXMLComponent.Stop();
                animationXMLComponent.ShowFrame("inactive_powerups", puIndex);
                available = false;
                break;
            case "Default":
                animationXMLComponent.Stop();
                animationXMLComponent.ShowFrame("active_powerups", puIndex);
                available = false;
                break;
        }
    }


 
	/// <summary>
	/// Fixed cool-downs cover IDs 0, 3, 4, 6, 9, 12, 13 and 14; every other ID uses the weight
	/// formula below.
	/// </summary>
	float CoolDownTime(int powerUpID)
    { 
        float coolDown=0; 
        switch (powerUpID)
        { 
        case 0:
            coolDown = 11.0f;
            break; 
        case 3:
            coolDown = 5.5f;
            break;  
        case 4:
            coolDown = 11.0f;
            break;   
        case 6:
            coolDown = 11.0f;
            break; 
        case 9 :
            coolDown = 11.0f;
            break; 
        case 12:
            coolDown = 8.5f;
            break;
        case 13:
            coolDown = 16.5f;
            break;
       case 14:
            coolDown = 13.3f;
            break; 
        default: 
            // For ID 1, weight 12: 0.8244 × 12 − 1.0496 = 8.8432 seconds; for ID 2, weight 2:
            // 0.5992 seconds.
            coolDown = 0.8244f * powerUpWeights[powerUpID] - 1.0496f;
            break;
        }
        return coolDown; 
    }

}
