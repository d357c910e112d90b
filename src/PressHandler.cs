/*
 * Maps an NGUI button press to one vehicle input flag chosen by id: 1 throttle, 2 brake, 3 front,
 * 4 back. Presses are ignored while the vehicle is under AI control, and any other id does
 * nothing.
 */
using UnityEngine;

public class PressHandler : MonoBehaviour {
    
    public CarController2D bikeRef;
    public int id;
    
    void Start () {
	
	}
	
	void Update () {
	
	}
    
    void OnPress (bool isDown) {
        if(bikeRef.isUnderAIControl){
            return;
        }
        
        switch(id){
            case 1:
                bikeRef.playerInput.throttle = isDown;
                break;
            case 2:
                bikeRef.playerInput.brake = isDown;
                break;
            
            case 3:
                bikeRef.playerInput.front = isDown;
                break;
            
            case 4:
                bikeRef.playerInput.back = isDown;
                break;
        }
    }
}
