/*
 * Fires the Player's input event on a left mouse button press or a Down arrow press, and stops
 * both at game over.
 */
using UnityEngine;

//------------------------------------------------------------------------------
public class PlayerInput : MonoBehaviour {
    //-------------------------------------------------------------------------
    private Player mPlayer;

    //-------------------------------------------------------------------------
    void Awake() {
        mPlayer = GetComponent<Player>();

        NoKey.AddEvent( KeyCode.DownArrow, NoKey.Type.kDown, OnDownArrow );
        
        Game _game        = FindObjectOfType<Game>();
        _game.HandleGameOver += OnGameOver;
    }
    
    //------------------------------------------------------------------------------
    void OnGameOver() {
        // Disabling stops the Update polling; the Down arrow callback is registered with NoKey, so
        // it is removed separately.
        enabled = false;
        NoKey.RemoveEvent( KeyCode.DownArrow, NoKey.Type.kDown, OnDownArrow );
    }

    //------------------------------------------------------------------------------
    void OnDownArrow() {
        // Both input paths call the same FireInput, so a key press and a click act the same way.
        mPlayer.FireInput();
    }

    //-------------------------------------------------------------------------
    void Update() {
        if( Input.GetMouseButtonDown( 0 ) ) {
            mPlayer.FireInput();
        }
    }

}
