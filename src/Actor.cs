using UnityEngine;

/// <summary>
/// Actor component is the core component to all actors that live in the game scene / aka worldspace.
/// </summary>
public class Actor : MonoBehaviour
{
	public string mName = string.Empty;
	
	// Actor events
	public delegate void OnAction ();
	public delegate void OnAction <T>(T inT);
	public delegate void OnRequest <T>(ref T inT);
	
	// Poolable
	public event OnAction HandleDeath ;
	public event OnAction HandleFall ;
	
	// Jumping
	public event OnAction HandleJump;
	public event OnAction<Transform> HandleJumpTransform ;

	// Moving
	public event OnAction HandleMove ;
	public event OnAction<ActorPhysics.Move> HandleMoved ;
	
	// Pushing from wind etc
	public event OnAction<float> HandlePush ;
	
	// Requesting Points to perhaps sync multiple actors
	public event OnRequest <int> HandlePointsRequest ;
	
	public void FireDeath ()
	{
		if (HandleDeath != null) { HandleDeath (); }
	}
	
	public void FireFall ()
	{
		if (HandleFall != null) { HandleFall (); }
	}
	
	public void FireJump ()
	{
		if (HandleJump != null) { HandleJump (); }
	}
	
	public void FireJumpTransform (Transform inTransform)
	{
		if (HandleJumpTransform != null) { HandleJumpTransform (inTransform); }
	}
	
	public void FireMove ()
	{
		if (HandleMove != null) { HandleMove (); }
	}
	
	public void FireMoved (ActorPhysics.Move inMove)
	{
		if (HandleMoved != null) { HandleMoved (inMove); }
	}
	
	public void FirePush (float inPush)
	{
		if (HandlePush != null) { HandlePush (inPush); }
	}
	
	public void RequestPoints (ref int inPoints)
	{
		if (HandlePointsRequest != null) { HandlePointsRequest (ref inPoints); }
	}
} 
