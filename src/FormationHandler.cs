/*
 * Keeps a fleet's ships in a ring formation around this object, which itself advances by the
 * fleet's direction each time HandlerPosition is called. Awake registers the handler with the
 * Fleet on its parent, and Start builds 500 slots through FormationBuilder.instance, so that
 * singleton must already exist. Form refreshes the slots for the current ship count and gives them
 * random offsets, and RearrangeShips then eases each ship toward this position plus its slot
 * offset. The border and out-of-map checks compare absolute coordinates with areaSize and the
 * tolerance from Values.
 */
using UnityEngine;
using System.Collections.Generic;

public class FormationHandler : MonoBehaviour {
	List<FormationBuilder.FormationPosition> 
						formation;
	
	List<FormationBuilder.FormationPosition> 
						localPositions;
	
	public 	List<Ship> shipsList;
	public 	int 		formationMaxSupport;
	public	Vector3		moveDirection;
	public 	float 		moveDegree;
	public 	bool		needFormation;
	public	Vector2		positionBefore;
	public	float		timeStamp;
	public	float		randomTimeStamp;
	public 	Fleet		fleet;
	
	float outOfMapTolerance;	
	float areaSize;
	float formationBuildRate;
	float formationRandomRate;
	public 	float		fleetSpeed;
    Vector2 targetPositionTemp;
    Vector2 tempCurrentPosition;
    Vector2 shipBasePosition;
    Vector2 tempFinalPosition;
    Ship shipToBeArranged;
    Vector2 dieVec;

	void Awake () {
		fleet 			= this.transform.parent.GetComponent<Fleet>();
		fleet.fh = this;
		shipsList 	= new List<Ship>();
	}
	
	void Start(){
		formationMaxSupport = 500;
		formation			= FormationBuilder.instance.CreateFormation(formationMaxSupport);
		localPositions 		= new List<FormationBuilder.FormationPosition> (formation);
		
		moveDirection 		= fleet.moveDirection;
		moveDegree 			= fleet.moveDegree;
		needFormation 		= true;
		timeStamp			= Time.time;
		randomTimeStamp		= Time.time;
		
		outOfMapTolerance 	= Values.instance.OutOfMapTolerance;	
		areaSize 			= Values.instance.AreaSize;
		formationBuildRate	= Values.instance.FormationRebuildRate;
		formationRandomRate	= Values.instance.FormationRandomRate;
	}

	/// <summary>
	/// Speed falls with the log of the ship count, and counts below 3 are treated as 3, which also
	/// keeps Log away from zero. For 3 ships: ln 3 ≈ 1.0986, times -0.24598 gives -0.2702, plus
	/// 1.5574 gives 1.2872 × FleetSpeed.
	/// </summary>
	public void FleetSpeedCalc(){
		if (shipsList.Count < 3) {
			fleetSpeed = Values.instance.FleetSpeed*((Mathf.Log (3))*-0.24597701f+1.5574049f);
		}
		else{
			fleetSpeed = Values.instance.FleetSpeed*((Mathf.Log (shipsList.Count))*-0.24597701f+1.5574049f);
		}
	}
	
	public float BulletSpeedCalc(){
		
		if (shipsList.Count < 3) {
			return 0.28f*((Mathf.Log (3))*-0.35068187f+2.3379116f);
		}
		else{
			return 0.28f*((Mathf.Log (shipsList.Count))*-0.35068187f+2.3379116f);
		}
	}
	
	public void Form(){
		// The slot list grows to twice the ship count once ships outnumber slots, so 501 ships
		// give 1002 requested slots.
		if (formationMaxSupport < shipsList.Count) {
			formationMaxSupport	= shipsList.Count*2;
			formation			= FormationBuilder.instance.CreateFormation(formationMaxSupport);
			localPositions 		= new List<FormationBuilder.FormationPosition> (formation);
		}
		
		// Slot 0 is rebuilt with the one-argument constructor, so the leader always has a zero
		// random offset.
		localPositions[0] 	= new FormationBuilder.FormationPosition (formation[0].localPosition);
		for(int i = 1 ; i<shipsList.Count; i++){
			localPositions[i] = new FormationBuilder.FormationPosition(formation[i].localPosition, localPositions[i].randomFactor);
		}
		
		FormRandomize();
		needFormation 			= false;
		timeStamp				= Time.time + formationBuildRate;
		randomTimeStamp			= Time.time + formationRandomRate;
		FleetSpeedCalc ();
	}

	public void FormRandomize(){
		localPositions[0] 	= new FormationBuilder.FormationPosition (formation[0].localPosition);
		float range			=  Values.instance.FormationRandomCircleRadius;
		for(int i = 1 ; i<shipsList.Count; i++){
			// Each non-leader slot gets a fresh offset inside a circle of
			// FormationRandomCircleRadius.
			localPositions[i] = new FormationBuilder.FormationPosition(formation[i].localPosition, Random.insideUnitCircle*range);
		}
		randomTimeStamp 	= Time.time + formationRandomRate;
	}
	
	public void RearrangeShips(){
		shipBasePosition = (Vector2)transform.position;
		for(int i=0; i<shipsList.Count; i++){
			
			shipToBeArranged = shipsList[i];
			
            targetPositionTemp = localPositions[i].localPosition+localPositions[i].randomFactor;

            tempCurrentPosition = shipToBeArranged.previousPositionInformation;
            if (tempCurrentPosition != targetPositionTemp)
            {
                // Because TweenLocalPosition resets localLerpTimer, t is the time since the last
                // tween divided by 0.5 s. A 1/60 s frame gives t ≈ 0.033, closing about 3.3% of
                // the remaining gap on that step.
                float t = (Time.time - shipToBeArranged.localLerpTimer) / 0.5f;
                tempCurrentPosition = TweenLocalPosition(tempCurrentPosition,
                                                          targetPositionTemp,
                                                          t, shipToBeArranged);
            }
            shipToBeArranged.previousPositionInformation = tempCurrentPosition;

			
            // Each call moves the ship halfway from its world position toward base plus offset,
            // which smooths out jumps.
            tempFinalPosition = Vector2.Lerp(shipToBeArranged.transform.position,shipBasePosition + tempCurrentPosition,0.5f);
			
                shipToBeArranged.rigidbody.MovePosition(tempFinalPosition);
                shipToBeArranged.rigidbody.MoveRotation(moveDegree);
		}
	}

	public Vector2 HandlerPosition(){
		moveDirection = fleet.moveDirection;
		moveDegree    = fleet.moveDegree;
		
		positionBefore = transform.position;
		
		// The step is fleetSpeed units per call and is not scaled by frame time.
		transform.position += moveDirection * fleetSpeed;
		
		return transform.position;
	}

	/// <summary>
	/// True when either absolute coordinate lies strictly between areaSize and areaSize +
	/// tolerance. With 100 and 10, x = -105 gives true, while x = 111 counts as out of map.
	/// </summary>
	public bool isOnBorder(){
		dieVec = (Vector2)transform.position;
		
		dieVec.x = (dieVec.x > 0) ? dieVec.x : -dieVec.x;
		dieVec.y = (dieVec.y > 0) ? dieVec.y : -dieVec.y;
		
		if ((dieVec.x > areaSize && dieVec.x < areaSize + outOfMapTolerance)||
		    (dieVec.y > areaSize && dieVec.y < areaSize + outOfMapTolerance))
			return true;
		return false;
	}

	public bool isOutOfMap(){
		dieVec = (Vector2)transform.position;
		
		dieVec.x = (dieVec.x > 0) ? dieVec.x : -dieVec.x;
		dieVec.y = (dieVec.y > 0) ? dieVec.y : -dieVec.y;
		
		if (dieVec.x > areaSize + outOfMapTolerance ||
		    dieVec.y > areaSize + outOfMapTolerance)
			return true;
		return false;
	}

	public void DieCheck(){
		dieVec = (Vector2)transform.position;
		
		dieVec.x = (dieVec.x > 0) ? dieVec.x : -dieVec.x;
		dieVec.y = (dieVec.y > 0) ? dieVec.y : -dieVec.y;
		
		if (dieVec.x > areaSize + outOfMapTolerance ||
		    dieVec.y > areaSize + outOfMapTolerance)
		{
			fleet.Die ();
		}
	}
	
	public void AddShip(Ship s){
		shipsList.Add(s);
	}
	
	public void RemoveShip(Ship s){
		shipsList.Remove(s);
	}
	/// <summary>
	/// Credits the bullet's fleet, debits the victim's fleet and flags it to re-form. A ship not in
	/// this list changes nothing and returns false.
	/// </summary>
	public bool RemoveShip(Ship s, Bullet b){
		if(shipsList.Contains(s)){
			s.fh.fleet.lastHitter = b.fleet;
			
			b.fleet.IncreaseCounter();
			s.fh.fleet.DecreaseCounter();
			
			s.fh.needFormation = true;
			shipsList.Remove(s);
			return true;
		}
		return false;
	}
	
	
	Vector2 TweenLocalPosition(Vector2 start, Vector2 end, float t, Ship s){
		s.localLerpTimer = Time.time;
		return Vector2.Lerp (start, end, t);
	}
}
