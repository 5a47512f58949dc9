using UnityEngine;
using System.Collections.Generic;

public class FormationBuilder : MonoBehaviour {

	/// <summary>
	/// Formation of ships, so wingmen can move independently.
	/// </summary>
	public struct FormationPosition{
		/// <summary>
		/// FormationPosition is a struct, so calling a mutating method on a list element changes
		/// only a copy. Store the result back into the list.
		/// </summary>
		public Vector2 	localPosition;
		public Vector2 	randomFactor;
		public Vector2	randomFactorCurrent;
		public bool 	isTaken;

		public FormationPosition(Vector2 position){
			localPosition 		= position;
			randomFactor  		= Vector2.zero;
			randomFactorCurrent	= Vector2.zero;
			isTaken 			= false;
		}
		
		public FormationPosition(Vector2 position, Vector2 randomFactor){
			localPosition 		= position;
			this.randomFactor 	= randomFactor;

			randomFactorCurrent	= Vector2.zero;
			isTaken 			= false;
		}

		public Vector2 TakePosition(){
			return this.localPosition + randomFactorCurrent;
		}
		
		public void ReleasePosition(){
			this.isTaken = false;
		}

		public void ChangePosition(Vector2 newPosition){
			this.localPosition = newPosition;
		}

		public void ChangeCurrentRandomFactor(Vector2 vector){
			randomFactorCurrent = vector;
		}
	}
	
	static public FormationBuilder instance;

	void Awake(){
		//if the instance is null
		if (instance == null) {
			//set the instance to this
			instance = this;
		}
		//if the instance is setup but not set to this, destroy this as there should 
		//only ever be one instance of FormationBuilder at a time
		else {
			Destroy (this.gameObject);
		}
	}

	/// <summary>
	/// Gets the formation.
	/// </summary>
	/// <returns>Formation of current gameobject.</returns>
	public List<FormationPosition> GetFormation(){
		
		List<FormationPosition> formation = new List<FormationPosition>();
		
		for (int i = 0; i < this.transform.childCount; i++) {
			formation.Add(new FormationPosition(transform.GetChild(i).localPosition));
		}
		return formation;
	}
	
	// Formation Declaration
	public List<FormationPosition> CreateFormation(int i){
		if (i > 0) {
			List<FormationPosition> formation = new List<FormationPosition> ();
			
			Vector2 nextRing = Vector2.right * 1.1f;
			Vector2 downLeft = new Vector2 (-0.7f, -0.9f);
			Vector2 upLeft = new Vector2 (-0.7f, 0.9f);
			Vector2 downRight = new Vector2 (0.7f, -0.9f);
			Vector2 upRight = new Vector2 (0.7f, 0.9f);
			
			// Leader
			formation.Add (new FormationPosition (Vector2.zero));
			
			//Formation creater
			int cone = 0;
			int ring = 1;
			while (formation.Count < i) {
				// Count - cone - 1 is the previous ring's first slot (the leader on the first
				// pass), so each ring starts 1.1 further right.
				formation.Add (new FormationPosition (nextRing + formation [formation.Count - cone - 1].localPosition));
				
				cone = 0;
				for (int j = 0; j < 2 * ring; j++) {
					formation.Add (new FormationPosition (downLeft + formation [formation.Count - 1].localPosition));
					cone++;
				}
				for (int j = 0; j < 2 * ring; j++) {
					formation.Add (new FormationPosition (upLeft + formation [formation.Count - 1].localPosition));
					cone++;
				}
				for (int j = 0; j < 2 * ring; j++) {
					formation.Add (new FormationPosition (upRight + formation [formation.Count - 1].localPosition));
					cone++;
				}
				// Stops one step short so the ring does not close back onto its own first slot.
				for (int j = 0; j < 2 * ring - 1; j++) {
					formation.Add (new FormationPosition (downRight + formation [formation.Count - 1].localPosition));
					cone++;
				}
				ring += 1;
			}
			return formation;
		} else
			return null;
	}
}
