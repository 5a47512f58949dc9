using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// This class calculating the flocking steering  and returning for the fleet movement
/// </summary>
public class Steering : MonoBehaviour {

	/// <summary>
	/// The entry for this class, combines the steering forces and returns the AI's moving direction
	/// </summary>
	/// <param name="ai">AI itself</param>
	/// <returns>Moving direction for this AI</returns>
	public static Vector2 FinalDirection(Perception ai){
		// Forces from every branch below are summed into this vector. Only its direction survives,
		// because it is normalized before use.
		Vector2 force = Vector2.zero;
        
		// An AI with flee set and types[2] clear takes only this branch. It does so even with no
		// closest enemy, and then gets no seek force at all. With types[2] set, flee is ignored
		// and the chase branches apply.
		if (ai.fleet.flee && !ai.fleet.types[2]){                                   //if this AI is not a suicide it can flee from enemies!
			if (ai.closestEnemy != null){
				force += Flee(ai.fleet.moveDirection, 
					(Vector2)ai.closestEnemy.transform.position, (Vector2)ai.transform.position, 
					ai.fleet.fh.fleetSpeed);
			}	
		}else if (ai.fleet.playerKiller || ai.fleet.types[0]){                               //if it is a player killer or kamikaze then chase the player
			// With no player fleet to pursue, chasers seek the camera's position instead.
			if (GameManager.instance.isPlayerDead || GameManager.instance.playerFleet.fh == null){
				force += Seek(ai.fleet.moveDirection, FollowingCamera.instance.transform.position, 
                    (Vector2)ai.transform.position, ai.formationHandler.fleetSpeed);
			}else{
				// Pursuit aims at a point ahead of the player along its moveDirection rather than
				// at its current position.
				force += Pursuit(ai.fleet.moveDirection, 
					(Vector2)GameManager.instance.playerFleet.fh.transform.position, 
                    (Vector2)ai.transform.position, ai.formationHandler.fleetSpeed, 
                    GameManager.instance.playerFleet.fh.fleetSpeed,
                    GameManager.instance.playerFleet.fh.moveDirection);
			}	
		}else if (ai.closestEnemy != null){                                        //chase the closest ship
			// Reached only when neither flee nor chase applies. With no closest enemy, no seek
			// force is added.
			force += Seek(ai.fleet.moveDirection,
                (Vector2)ai.closestEnemy.transform.position, (Vector2)ai.transform.position, 
                ai.formationHandler.fleetSpeed);
		}
        
        // Each bullet adds its own evade force with equal weight, so several bullets can outweigh
        // the seek term. types[4] skips evasion entirely.
        if (ai.bullets.Count > 0 && !ai.fleet.types[4]){                     //if there are bullets on the map then evade from them
            for (int i = 0; i < ai.bullets.Count; i++){
                // Every bullet must carry a BulletIndicator. GetComponent returns null otherwise,
                // and reading speed then throws.
                force += Evade(ai.fleet.moveDirection, 
                    (Vector2)ai.bullets[i].transform.position, (Vector2)ai.transform.position, 
                    ai.fleet.fh.fleetSpeed, ai.bullets[i].direction, ai.bullets[i].GetComponent<BulletIndicator>().speed);
            }
        }
        
        // The map is the square from -AreaSize to +AreaSize on both axes. The outOfMapTolerance
        // setting is not applied here.
        if (ai.transform.position.x > Values.instance.AreaSize || 
            ai.transform.position.x < -Values.instance.AreaSize || 
            ai.transform.position.y > Values.instance.AreaSize || 
            ai.transform.position.y < -Values.instance.AreaSize){              //if the ai is out of map then seek the center
                // A types[0] AI that is not fleeing keeps chasing past the edge instead of turning
                // back.
                if (!ai.fleet.types[0] || ai.fleet.flee){
                // The factor 500 makes the center pull dominate the sum. For example, a seek force
                // of length 2 against a center force of length 2*500 = 1000 leaves the result
                // pointing almost straight at the center.
                force += SeekTheCenterOfTheMap(ai.fleet.moveDirection, 
                    (Vector2)ai.transform.position, ai.formationHandler.fleetSpeed) * 500;
                }
        }
        
        // Normalizing before scaling gives the force a length of exactly steeringForce, however
        // many forces were summed. A zero sum stays zero, leaving the current heading unchanged.
        force.Normalize();                                                      //first normalize at to multiply
        force *= ai.fleet.steeringForce;                                        //then scale it by the steering force
        // Example: moveDirection (1,0), fleetSpeed 2 and force (0,1) with steeringForce 1 give
        // (2,1), which normalizes to about (0.89,0.45). A higher fleetSpeed makes the same force
        // turn the AI less.
        Vector2 direction = ai.fleet.moveDirection*ai.formationHandler.fleetSpeed + force;      //add the force to the direction to calculate the final direction
        // The result is a unit vector, except when moveDirection is zero and no force applied,
        // where it stays zero.
        direction.Normalize();                                                  //normalize again so it can gives us the direction vector 
		return direction;	
	}
    
    /// <summary>
    /// Returns the given direction to the direction of seek
    /// </summary>
    /// <param name="direction">AI's current direction</param>
    /// <param name="target">The object (new position vector) to seek</param>
    /// <param name="position">Positions of the AI</param>
    /// <param name="speed">Speed of the AI</param>
    /// <returns>Direction towards the seek</returns>
	protected static Vector2 Seek (Vector2 direction, Vector2 target, Vector2 position, float speed){
		// The desired velocity is the unit vector to the target times speed.
		Vector2 wishToGoVector = target - position;
		wishToGoVector.Normalize ();
		wishToGoVector *= speed;
		// The current-velocity term is divided by the squared distance, so it fades as the target
		// gets farther. At distance 2 with speed 3 and direction (1,0), it subtracts (0.75,0). If
		// position equals target, the divisor is zero and the components become infinite or NaN.
		Vector2 force = wishToGoVector - direction*speed/(position - target).sqrMagnitude;
		return force;
	}
    
    /// <summary>
    /// Seek the center of the map
    /// Requires it when AI try going out of map boundries
    /// </summary>
    /// <param name="direction">AI's current direction</param>
    /// <param name="position">AI's position</param>
    /// <param name="speed">AI's speed</param>
    /// <returns>Force towards the center of the map</returns>
    protected static Vector2 SeekTheCenterOfTheMap (Vector2 direction, Vector2 position, float speed){
		// Unlike Seek, the full current velocity is subtracted with no distance falloff. Position
		// (10,0), direction (1,0) and speed 2 give (-2,0)-(2,0) = (-4,0).
		Vector2 wishToGoVector = Vector2.zero - position;
		wishToGoVector.Normalize ();
		wishToGoVector *= speed;
		Vector2 force = wishToGoVector - direction*speed;
		return force;
	}
    
    /// <summary>
    /// Returns the given direction to the direction of flee
    /// </summary>
    /// <param name="direction">AI's current direction</param>
    /// <param name="target">The object (new position vector) to flee from</param>
    /// <param name="position">Positions of the AI</param>
    /// <param name="speed">Speed of the AI</param>
    /// <returns>Direction towards the flee</returns>
	protected static Vector2 Flee (Vector2 direction, Vector2 target, Vector2 position, float speed){
		// This mirrors Seek with the wish vector pointing away from the target. The same
		// inverse-square damping and the same zero-distance rule apply.
		Vector2 wishToGoVector = position - target;
		wishToGoVector.Normalize ();
		wishToGoVector *= speed;
		Vector2 force = wishToGoVector - direction*speed/(position - target).sqrMagnitude;
		return force;
	}
    
    /// <summary>
    /// Wander flocking algroithm!
    /// </summary>
    /// <param name="AICircleDistance">Distance to the circle</param>
	/// <param name="AICircleRadius">Radius of the wander circle</param>
	protected static Vector2 Wander (Vector2 direction, Vector2 position, float speed, 
        float AICircleDistance, float AICircleRadius){
		// The circle center lies AICircleDistance ahead along direction, so direction must be unit
		// length for that distance to hold.
		Vector2 wishToGoVector = direction;					                        //initialize
		wishToGoVector *= AICircleDistance;
		// Normalizing the unit-circle sample puts the jitter on the rim, not inside it. With
		// direction (1,0), distance 2 and radius 1, the result lies on the circle of radius 1
		// around (2,0).
		Vector2 directionJitter = Random.insideUnitCircle.normalized;	        	//initialize
		directionJitter *= AICircleRadius;
		Vector2 force = wishToGoVector + directionJitter;
		return force;
	}
    
    /// <summary>
    /// Pursuit movement, approaches a POINT!
    /// </summary>
    /// <param name="target">Point to reach</param>
    /// <param name="mySpeed">AI's speed</param> 
    /// <param name="targetSpeed">Target's speed</param>
    /// <param name="targetDirection">Target's direction</param>
    protected static Vector2 Pursuit (Vector2 direction, Vector2 target, Vector2 position, 
                                      float mySpeed, float targetSpeed, Vector2 targetDirection){
        // Division runs before the multiply, so t = (distance/mySpeed)*deltaTime, and mySpeed must
        // be non-zero. Distance 10, mySpeed 5 and deltaTime 0.02 give t = 0.04.
        float t = Vector2.Distance(target, position) / mySpeed * Time.deltaTime;
        // deltaTime is applied a second time here. With targetSpeed 5 and the numbers above, the
        // lead is 5*0.02*0.04 = 0.004 units along targetDirection.
        Vector2 predict = target + targetDirection * targetSpeed * Time.deltaTime * t;
		return Seek(direction, predict, position, mySpeed);	
    }
    
    /// <summary>
    /// Evade Method
    /// </summary>
    /// <param name="target">Target to evade</param>
    /// <param name="targetDirection">Direction of the target object</param>
    /// <param name="targetSpeed">Speed of the target</param>
    protected static Vector2 Evade (Vector2 direction, Vector2 target, Vector2 position, 
                                    float speed, Vector2 targetDirection, float targetSpeed){
        // This is the same prediction as Pursuit, using the evader's own speed. The point fled
        // from is the bullet's predicted position.
        float t = Vector2.Distance(target, position) / speed * Time.deltaTime;
        Vector2 predict = target + targetDirection * targetSpeed * Time.deltaTime * t;
		return Flee(direction, predict, position, speed);
    }
    
     /// <summary>
     /// Avoids the collisions with the obstacle collider
     /// </summary>
     /// <param name="obstacle">Obstacle to avoid</param>
     /// <param name="position">Position of the AI that wants to avoid the collision</param>
     /// <returns>Manipulated force to avoid collision</returns>
    protected static Vector2 AvoidCollision (Collider2D obstacle, Vector2 direction, float speed, Vector2 position){
        Vector2 force = Vector2.zero;                                               //initialize
        // A null obstacle yields zero force.
        if (obstacle != null){                                                      //check if it a null object
            // This uses the axis-aligned bounds, not the collider shape. ClosestPoint returns the
            // position unchanged when it lies inside the box, which makes the distance zero and
            // the divisions below infinite or NaN.
            Vector2 obstaclePosition = obstacle.bounds.ClosestPoint(position);      //take the closest point to the obstacle
            force = Flee(direction, obstaclePosition, position, speed);      //get the flee force force
            // This adds an inverse-square falloff on top of Flee's own, so at distance 2 the force
            // is quartered.
            force /= (obstaclePosition - position).sqrMagnitude;                    //reduce it by its distance
            // The multiplier is read from the Values singleton on every call, so Values must
            // already have run Awake.
            force *= Values.instance.AIAvoidCollisionForce;                         //multiple it by its reduce rate (take from Values)
        }
        return force;                                                               
    }
    
    /// <summary>
    /// Find the most threatening obstacle 
    /// </summary>
    /// <param name="obstacles">List of obstacles</param>
    /// <param name="position">This ai's position</param>
    /// <returns>Most threatening one</returns>
    protected static Collider2D FindMostThreateningObstacle (IList<Collider2D> obstacles, Vector2 position){
        // This picks the obstacle with the nearest bounds point, whatever the heading. An empty
        // list returns null.
        Collider2D objectToReturn = null;                                           //initialize
        // The first pass always takes an obstacle because objectToReturn is still null, so this
        // placeholder is never compared.
        Vector2 obstaclePosition = new Vector2(1000, 10000);                        //init new object with big value
        for (int i = 0; i < obstacles.Count; i++){                                  //loop thru the obstacle list
            Vector2 obstaclePositionTemp = obstacles[i].bounds.ClosestPoint(position);              //take the closest point
            // Strict less-than keeps the earlier obstacle on a tie. A null entry in the list
            // throws.
            if (objectToReturn == null || (obstaclePositionTemp - position).sqrMagnitude <         //if there is no object or if the new one is closer
            (obstaclePosition - position).sqrMagnitude)                                     
            {                                                                       //change it with new one
                objectToReturn = obstacles[i];
                obstaclePosition = obstaclePositionTemp;
            }
        }
        return objectToReturn;                                                      //return the collider
    }
}
