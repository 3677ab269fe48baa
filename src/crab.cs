using UnityEngine;
 
 
 
/*
 * Utility script to demonstrate controling animations from code.
 */
public class Crab : MonoBehaviour {
    public Transform target;
	public bool bStopped;
   
    public float maxSpeed = 5.0f;
	public float turnSpeed = 0.5f;
	public float gravity = 20f;
	public float animationScaler = 0.8f;
	public float changeMoveDirectionSpeed = 0.1f;
	public int randomStop = 60;	
 	
    private Vector3 moveDirection = Vector3.zero;
    private float targetSpeed = 5;
    
    private CharacterController controller;
 
    protected Animator animator;
    private float curDir;
    private float speed;
	private Vector3 targetDirection;
	private Vector3 prevTargetPosition;
	
	private Quaternion targetRotation;
    
    
    public void Start() {
        // Crabs start stopped, so the first random toggle sets them moving.
        bStopped = true;
        controller = GetComponent<CharacterController>();
        animator = GetComponent<Animator> ();
		speed = maxSpeed;   
    }
    
	
	public void FixedUpdate()
	{
		// Integer Range excludes randomStop, so each step has a 1 in randomStop chance, and this
		// never fires unless randomStop is at least 2.
		if(Random.Range(0, randomStop) == 1)
		{
			bStopped = !bStopped;
		}
	}
	
	
	public void Update()
	{
		//Set target speed based on stopped or not
		if(bStopped)
		{
			targetSpeed = 0;
		}
		else
		{
			targetSpeed = maxSpeed;
		}
		
		//Adjust current speed to approach target speed
		speed = Mathf.Lerp(speed, targetSpeed, Time.deltaTime);
		
		//Find target rotation
		targetDirection = target.position - transform.position;
		targetDirection.Normalize();
		// Y is cleared after normalising, so the flat vector is shorter than 1 when the target
		// sits above or below.
		targetDirection.y = 0;
		// The move direction trails the target direction slowly, at a rate set by
		// changeMoveDirectionSpeed.
		moveDirection = Vector3.Lerp(moveDirection, targetDirection, Time.deltaTime*changeMoveDirectionSpeed);
		targetRotation = Quaternion.LookRotation(targetDirection);
		

      	//Rotate to target rotation if moving quick enough
		if(speed > maxSpeed/1.1f)
		{
			// The threshold is maxSpeed/1.1, about 4.55 with the default 5, so a slowing crab
			// keeps its heading.
			transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime * turnSpeed);
		}
		
		//Calculate animation variables if grounded
		if(controller.isGrounded){
           CalculateFacingForAnimation();
        }
		
		//Move
		Vector3 gravityVector = gravity*new Vector3(0, 1, 0);
		// Gravity is subtracted as a constant downward speed each frame rather than being
		// accumulated.
		controller.Move((moveDirection*speed-gravityVector)*Time.deltaTime);
		prevTargetPosition = target.position;

	}
 
       
    /*
     * Calculate the H and V speeds based on current rotation.
     */
    private void CalculateFacingForAnimation(){
        //Calculate turning from velocity
        Vector3 targetVel = controller.velocity;
        // Vertical motion such as falling is dropped so that only the horizontal heading counts.
        targetVel.y = 0;
        targetVel = targetVel.normalized;
     
        //Calculate angle of current target speed from current velocity
        float cosAngle = Vector3.Dot(targetVel, transform.forward);
        // Acos gives 0 to pi; the cross-product test below adds the sign for turning direction.
        float angle = Mathf.Acos(cosAngle);
       
        //Flip angle if target is the right of current direction, so we know which direction we are turning
        if(Vector3.Cross(transform.forward, targetVel).y < 0){
            angle *= -1;    
        }
        
        //Set animator turning variables/speeds
        animator.SetFloat("hspeed", Mathf.Clamp(Mathf.Sin(angle), -1, 1));
        animator.SetFloat("vspeed", Mathf.Clamp(Mathf.Cos(angle), -1, 1));
		animator.SetFloat("speed", speed);
        // Clamped to 0.25–10, so a stopped crab still animates slowly; the default 0.8 at speed 5
        // gives 4.
        animator.speed = Mathf.Clamp(animationScaler*speed, 0.25f,10);
       
    }
}
