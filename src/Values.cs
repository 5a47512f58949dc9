/*
 * Holds the game's tuning numbers, set in the Unity inspector, and hands them out through
 * read-only properties on one scene-wide instance. Other scripts reach them as Values.instance;
 * for example, Steering reads AreaSize to detect a ship outside the map and AIAvoidCollisionForce
 * to scale obstacle avoidance. Awake fills the instance, so any reader that runs before this
 * object's Awake finds it null. Awake also derives a UI scale ratio from the canvas scaler and the
 * screen height. RatePopupValues groups two integer thresholds and is used twice as a nested
 * inspector group.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Each setting is a private serialized field paired with a getter-only property, so its value
/// comes only from the inspector and other scripts can read it but not change it. The public
/// exceptions are the tag strings, the two rate groups and the canvas scaler reference.
/// </summary>
public class Values : MonoBehaviour {

    #region ValueDeclarations
	/// <summary>
	/// Static singleton slot. It stays null until the first Values object wakes, and later copies
	/// never replace it, so every reader sees the first one.
	/// </summary>
	public static Values instance = null;
    [Header("Universal Speed Modifier")]
    [SerializeField] private float universalSpeedModifier;
    
    /// <summary>
    /// The tag names are public fields rather than getter properties, so unlike the settings below
    /// any script can overwrite them. HideInInspector only keeps them out of the inspector view.
    /// </summary>
    [HideInInspector] public string shipTag = "Ship";
    [HideInInspector] public string bulletTag = "Bullet";
    [HideInInspector] public string wallTag = "Wall";
    [HideInInspector] public string astroidTag = "Astroid";
    [HideInInspector] public string blackholeTag = "Blackhole";
    [HideInInspector] public string pivotTag = "Pivot";
    
    [Header("UI Settings")]
    [SerializeField] private float messageTimer;
    [SerializeField] private float waitForExitTime;
    
    /// <summary>
    /// Bullet speed, range and cooldown are read through BulletSpeed, BulletRange and CoolDown.
    /// </summary>
    [Header("Bullet Settings")]             //Controlling bullet speed, bullet range, and cooldown                  
    [SerializeField] private float bulletSpeed;
    [SerializeField] private float bulletRange;
    [SerializeField] private float coolDown;
 
    /// <summary>
    /// Fleet-wide numbers covering score per removed ship, speeds, ship counts, formation shaping,
    /// ghost-mode time and the large ships added at start.
    /// </summary>
    [Header("Fleet Settings")]            
    [SerializeField] private int shipScoreValue;               //Controlling the score given by the ship that fleet removed from the game
    
    [SerializeField] private float fleetSpeed;                 //Speed of the flocking algorithm
    [SerializeField] private int maxShipCountInAFleet;         //Max ship count on a fleet
    
    [SerializeField] private float formationRebuildRate;       //formation rebuilding rate, after this value formation will rebuild its square
    [SerializeField] private float formationRandomRate;        //formation random factor how random will the formation when formation is broken
    
    [SerializeField] private float formationRandomAngle;       //angle to add into the formation
    [SerializeField] private float formationRandomCircleRadius;    //radius of the circle swarm formation

    [SerializeField] private float fleetShipSpeed;             //ships max speeds

    [SerializeField] private int initialShipCountInAFleet;     //initial count of the ship inside of a fleet unless different AI settings
    
    [SerializeField] private float ghostModeTime;              //time of ghost mode
    [SerializeField] private int startBiggerShipCount;         //how many big ships will added on start
    /// <summary>
    /// An array setting whose property returns this same array object rather than a copy, so a
    /// caller that changes its elements changes them for every reader.
    /// </summary>
    [SerializeField] private int[] startBiggerShowGaps;        //gaps between the fleets to add a giant ship

    [Header("Astroid Settings")]
    [SerializeField] private int maxAstroidCount;              //controlling astroids
    [SerializeField] private int initialAstroidCount;
    
    [SerializeField] private float astroidSpawnRate;           //Random spawn for a astroid
    
    [SerializeField] private float astroidRotationRadiusMin;   //Astroid circle rotation radius min
    [SerializeField] private float astroidRotationRadiusMax;   //Astroid circle rotation radius max
    
    [SerializeField] private float astroidRotationSpeedMin;    //Astroid rotation speed min
    [SerializeField] private float astroidRotationSpeedMax;    //Astroid rotation speed max

    [Header("Blackhole Settings")]
    [SerializeField] private int blackholeCount;               //black hole count
    [SerializeField] private float blackholeSpeed;             //black hole speed
    
    /// <summary>
    /// Map bounds and the out-of-bounds timer and tolerance that go with them.
    /// </summary>
    [Header("Map Settings")]
    [SerializeField] private float areaSize;                   //area size of the map
    [SerializeField] private float outOfMapTimer;              //how many seconds before destroy out of bound ship
    [SerializeField] private float outOfMapTolerance;          //area tolerance before setting the status out of bound
    
	/// <summary>
	/// Default AI values. The three level sections further down repeat the lookup timer, its random
	/// part, the direction lerp timer and the steering force once per level.
	/// </summary>
	[Header("AI Settings (AI Level Default)")]
	[SerializeField] private float aIAvoidCollisionForce;      
	[SerializeField] private float steeringForce;               
	[SerializeField] private float aIPerceptionLookUpTimer;   
	[SerializeField] private float aIPerceptionLookUpTimerRandomPart;
	[SerializeField] private float aIFleetSpaceUpdateTimer;    
	[SerializeField] private int aIIdleScoreUpdateModifier; 
	[SerializeField] private float lodDistance;

	/// <summary>
	/// Counts for each kind of AI are kept as separate fields, and this class does not relate them
	/// to each other or to the initial active count.
	/// </summary>
	[SerializeField] private int initialActiveAICount;     
	[SerializeField] private int aIGhostCount;             
	[SerializeField] private int aIRivalCount;                  //active ai counts
	[SerializeField] private int aINoFleeCount;                 //no flee ai count
    [SerializeField] private int aIAutoShooterCount;            //auto shooter ai count
    [SerializeField] private int aIManualShipAdderCount;        //manual ship adder ai count
    [SerializeField] private int aIAddShipTimer;                //manual ship adders ship add timer
    [SerializeField] private float aIDirectionLerpTimer;          

    [SerializeField] private int aIWithPerceptionOneCount;     //ai with first perception count
    [SerializeField] private int aIWithPerceptionTwoCount;     //ai with second perception count
    [SerializeField] private float perceptionRadiusOne;        //first perception radius value
    [SerializeField] private float perceptionRadiusTwo;        //second perception radius value

    /// <summary>
    /// Nine timers that alternate calm-down and rage, starting and ending with a calm-down, each
    /// read through its own property.
    /// </summary>
    [Header("AI Rage Timers")]                                  //Rage timers
    [SerializeField] private float calmdownOneTimer;
    [SerializeField] private float rageOneTimer;
    [SerializeField] private float calmdownTwoTimer;
    [SerializeField] private float rageTwoTimer;
    [SerializeField] private float calmdownThreeTimer;
    [SerializeField] private float rageThreeTimer;
    [SerializeField] private float calmdownFourTimer;
    [SerializeField] private float rageFourTimer;
    [SerializeField] private float calmdownFiveTimer;

    /// <summary>
    /// Player killer and kamikaze counts come in four stages: the on-start counts, then new counts
    /// after each of the three increase timers.
    /// </summary>
    [Header("AI Player Killer Settings")]
    [SerializeField] private float playerKillerChaseTimer;     //after this many seconds player killer ai will be added
    [SerializeField] private float playerKillerFleeTimer;       //time for player killer to flee
    [SerializeField] private int onStartKillerCount;            //Killer AI count on start
    [SerializeField] private int onStartKamikazeCount;          //Kamikaze AI count on start
    [SerializeField] private float playerKillerFirstIncreaseTimer;  //increases first time after this seconds passed 
    [SerializeField] private int firstKillerCount;              //after first increase Killer AI count
    [SerializeField] private int firstKamikazeCount;            //after first increase Kamikaze AI count
    [SerializeField] private float playerKillerSecondIncreaseTimer; //increases second time after this seconds passed 
    [SerializeField] private int secondKillerCount;             //after second increase Killer AI count
    [SerializeField] private int secondKamikazeCount;           //after second increase Kamikaze AI count
    [SerializeField] private float playerKillerThirdIncreaseTimer;  //increases third time after this seconds passed 
    [SerializeField] private int thirdKillerCount;              //after third increase Killer AI count
    [SerializeField] private int thirdKamikazeCount;            //after third increase Kamikaze AI count

    /// <summary>
    /// Levels one to three each have a count plus their own lookup timer, random part, lerp timer
    /// and steering force, matching the default AI section.
    /// </summary>
    [Header("AI Level 1 Settings")]
    [SerializeField] private int aILevelOneCount;              //AI level one AI count
    [SerializeField] private float aIPerceptionLookUpTimerOne;    
    [SerializeField] private float aIPerceptionLookUpTimerRandomPartOne;
    [SerializeField] private float aIDirectionLerpTimerOne;            
    [SerializeField] private float steeringForceOne;

    [Header("AI Level 2 Settings")]
    [SerializeField] private int aILevelTwoCount;              //AI level two AI count
    [SerializeField] private float aIPerceptionLookUpTimerTwo;
    [SerializeField] private float aIPerceptionLookUpTimerRandomPartTwo;
    [SerializeField] private float aIDirectionLerpTimerTwo;      
    [SerializeField] private float steeringForceTwo;

    [Header("AI Level 3 Settings")]
    [SerializeField] private int aILevelThreeCount;            //AI level three AI count
    [SerializeField] private float aIPerceptionLookUpTimerThree;
    [SerializeField] private float aIPerceptionLookUpTimerRandomPartThree;
    [SerializeField] private float aIDirectionLerpTimerThree;              
    [SerializeField] private float steeringForceThree;

    /// <summary>
    /// Buffer sizes are plain ints read through BulletBuffer, BulletIndicatorBuffer and ShipBuffer.
    /// </summary>
    [Header("Buffer Settings")]                                 //controlling the bullets, ship and gunPivots buffer lists!
    [SerializeField] private int bulletBuffer;
    [SerializeField] private int bulletIndicatorBuffer;
    [SerializeField] private int shipBuffer;
    #endregion

    /// <summary>
    /// Two independent copies of the same RatePopupValues shape, each with its own session and
    /// game-time thresholds.
    /// </summary>
    [Header("Wanna Rate Popup Settings")]
    public RatePopupValues rate;
    [Header("Later Rate Settings")]
    public RatePopupValues laterRate;

    /// <summary>
    /// Computed in Awake rather than serialized. scale and canvasScale receive the same ratio, so
    /// CanvasScale and Scale return equal values.
    /// </summary>
    private float canvasScale;
    /// <summary>
    /// Must be assigned in the inspector, because Awake reads its reference resolution for both
    /// scale fields.
    /// </summary>
    public CanvasScaler canvasScaler;
    [HideInInspector] private float scale;
    

    #region CallBacks
    /// <summary>
    /// Runs once for each Values object when it loads. On a duplicate, Unity's Destroy takes effect
    /// only at the end of the frame, so the scale lines after the if still run on that copy.
    /// </summary>
    void Awake(){
		// The first object to wake claims the slot. Any later Values object destroys its own
		// GameObject, along with everything else on it.
		if(instance == null){                           //Singleton
			instance = this;
		}else{
			Destroy(gameObject);
		}
        // Ratio of the canvas reference height to the real screen height. A 1080 reference on a
        // 2160-pixel screen gives 0.5, and on a 720-pixel screen gives 1.5. Screen.height is read
        // only here, so a later resolution change does not update the stored value.
        scale = canvasScaler.referenceResolution.y / Screen.height;                     //for viewport calculations
        canvasScale = canvasScaler.referenceResolution.y / Screen.height;
    }
    #endregion

    #region Properties
    /// <summary>
    /// Getters run no checks or conversions, so a field left at zero in the inspector reaches
    /// callers as zero.
    /// </summary>
    public float UniversalSpeedModifier{
        get{
            return universalSpeedModifier;
        }
    }
    
    public float MessageTimer{
        get{
            return messageTimer;
        }
    }
    
    public float WaitForExitTime{
        get{
            return waitForExitTime;
        }
    }
    
    public float BulletSpeed{
        get{
            return bulletSpeed;
        }
    }
    
    public float BulletRange{
        get{
            return bulletRange;
        }
    }

    public float CoolDown{
        get{
            return coolDown;
        }
    }

	public int ShipScoreValue{
		get{
			return shipScoreValue;
		}
	}

	public float FleetSpeed {
		get{
			return fleetSpeed;
		}
	}

	public int MaxShipCountInAFleet{
		get{
			return maxShipCountInAFleet;
		}
	}
    
    public float FormationRebuildRate{
        get{
            return formationRebuildRate;
        }
    }
    
    public float FormationRandomRate{
        get{
            return formationRandomRate;
        }
    }

    public float FormationRandomAngle{
        get{
            return formationRandomAngle;
        }
    }
    
    public float FormationRandomCircleRadius{
        get{
            return formationRandomCircleRadius;
        }
    }

    public float FleetShipSpeed{
        get{
            return fleetShipSpeed;
        }
    }

    public int InitialShipCountInAFleet{
        get{
            return initialShipCountInAFleet;
        }
    }

    public float GhostModeTime{
        get{
            return ghostModeTime;
        }
    }

    public int StartBiggerShipCount{
        get{
            return startBiggerShipCount;
        }
    }

    /// <summary>
    /// Returns the serialized array itself, so element changes made through this property are
    /// shared by every caller.
    /// </summary>
    public int[] StartBiggerShowGaps{
        get{
            return startBiggerShowGaps;
        }
    }

    public int MaxAstroidCount{
        get{
            return maxAstroidCount;
        }
    }

    public int InitialAstroidCount{
        get{
            return initialAstroidCount;
        }
    }

    public float AstroidSpawnRate{
        get{
            return astroidSpawnRate;
        }
    }

    public float AstroidRotationRadiusMin{
        get{
            return astroidRotationRadiusMin;
        }
    }

    public float AstroidRotationRadiusMax{
        get{
            return astroidRotationRadiusMax;
        }
    }

    public float AstroidRotationSpeedMin{
        get{
            return astroidRotationSpeedMin;
        }
    }

    public float AstroidRotationSpeedMax{
        get{
            return astroidRotationSpeedMax;
        }
    }

    public int BlackholeCount{
        get{
            return blackholeCount;
        }
    }

    public float BlackholeSpeed{
        get{
            return blackholeSpeed;
        }
    }
    
    /// <summary>
    /// Steering.FinalDirection reads this up to four times per call, once for each map edge, as the
    /// positive and negative bound of each axis.
    /// </summary>
    public float AreaSize{
        get{
            return areaSize;
        }
    }
    
    public float OutOfMapTimer{
        get{
            return outOfMapTimer;
        }
    }
    
    public float OutOfMapTolerance{
        get{
            return outOfMapTolerance;
        }
    }

	public float AIAvoidCollisionForce{
		get{
			return aIAvoidCollisionForce;
		}
	}

	public float SteeringForce{
		get{
			return steeringForce;
		}
	}

	public float AIPerceptionLookUpTimer{
		get{
			return aIPerceptionLookUpTimer;
		}
	}

	public float AIPerceptionLookUpTimerRandomPart {
		get{
			return aIPerceptionLookUpTimerRandomPart;
		}
	}

	public float AIFleetSpaceUpdateTimer{
		get{
			return aIFleetSpaceUpdateTimer;
		}
	}

	public int AIIdleScoreUpdateModifier{
		get{
			return aIIdleScoreUpdateModifier;
		}
	}

	public float LodDistance{
		get{
			return lodDistance;
		}
	}

	public int InitialActiveAICount{
		get{
			return initialActiveAICount;
		}
	}

	public int AIGhostCount{
		get{
			return aIGhostCount;
		}
	}

	public int AIRivalCount{
		get{
			return aIRivalCount;
		}
	}

    public int AINoFleeCount{
        get{
            return aINoFleeCount;
        }
    }

    public int AIAutoShooterCount{
        get{
            return aIAutoShooterCount;
        }
    }

    public int AIManualShipAdderCount{
        get{
            return aIManualShipAdderCount;
        }
    }

    public int AIAddShipTimer{
        get{
            return aIAddShipTimer;
        }
    }

    public float AIDirectionLerpTimer{
        get{
            return aIDirectionLerpTimer;
        }
    }

    public int AIWithPerceptionOneCount{
        get{
            return aIWithPerceptionOneCount;
        }
    }

	public int AIWithPerceptionTwoCount{
		get{
			return aIWithPerceptionTwoCount;
		}
	}

	public float PerceptionRadiusOne{
		get{
			return perceptionRadiusOne;
		}
	}

	public float PerceptionRadiusTwo{
		get{
			return perceptionRadiusTwo;
		}
	}

	public float CalmdownOneTimer{
		get{
			return calmdownOneTimer;
		}
	}

	public float RageOneTimer {
		get{
			return rageOneTimer;
		}
	}

	public float CalmdownTwoTimer {
		get {
			return calmdownTwoTimer;
		}
	}

	public float RageTwoTimer {
		get{
			return rageTwoTimer;
		}
	}

	public float CalmdownThreeTimer {
		get{
			return calmdownThreeTimer;
		}
	}

	public float RageThreeTimer {
		get{
			return rageThreeTimer;
		}
	}

	public float CalmdownFourTimer{
		get{
			return calmdownFourTimer;
		}
	}

	public float RageFourTimer {
		get{
			return rageFourTimer;
		}
	}

	public float CalmdownFiveTimer {
		get {
			return calmdownFiveTimer;
		}
	}

    public float PlayerKillerChaseTimer{
        get{
            return playerKillerChaseTimer;
        }
    }

    public float PlayerKillerFleeTimer{
        get{
            return playerKillerFleeTimer;
        }
    }

    public int OnStartKillerCount{
        get{
            return onStartKillerCount;
        }
    }

    public int OnStartKamikazeCount{
        get{
            return onStartKamikazeCount;
        }
    }
    
    public float PlayerKillerFirstIncreaseTimer{
        get{
            return playerKillerFirstIncreaseTimer;
        }
    }
    
    public int FirstKillerCount{
        get{
            return firstKillerCount;
        }
    }
    
    public int FirstKamikazeCount{
        get{
            return firstKamikazeCount;
        }
    }
    
    public float PlayerKillerSecondIncreaseTimer{
        get{
            return playerKillerSecondIncreaseTimer;
        }
    }
    
    public int SecondKillerCount{
        get{
            return secondKillerCount;
        }
    }
    
    public int SecondKamikazeCount{
        get{
            return secondKamikazeCount;
        }
    }
    
    public float PlayerKillerThirdIncreaseTimer{
        get{
            return playerKillerThirdIncreaseTimer;
        }
    }
    
    public int ThirdKillerCount{
        get{
            return thirdKillerCount;
        }
    }

    public int ThirdKamikazeCount{
        get{
            return thirdKamikazeCount;
        }
    }

    public int AILevelOneCount{
        get{
            return aILevelOneCount;
        }
    }

    public float AIPerceptionLookUpTimerOne{
        get{
            return aIPerceptionLookUpTimerOne;
        }
    }

    public float AIPerceptionLookUpTimerRandomPartOne{
        get{
            return aIPerceptionLookUpTimerRandomPartOne;
        }
    }
    
    public float AIDirectionLerpTimerOne{
        get{
            return aIDirectionLerpTimerOne;
        }
    }
    
    public float SteeringForceOne{
        get{
            return steeringForceOne;
        }
    }
    
    public int AILevelTwoCount{
        get{
            return aILevelTwoCount;
        }
    }
    
    public float AIPerceptionLookUpTimerTwo{
        get{
            return aIPerceptionLookUpTimerTwo;
        }
    }
    
    public float AIPerceptionLookUpTimerRandomPartTwo{
        get{
            return aIPerceptionLookUpTimerRandomPartTwo;
        }
    }
    
    public float AIDirectionLerpTimerTwo{
        get{
            return aIDirectionLerpTimerTwo;
        }
    }

    public float SteeringForceTwo{
        get{
            return steeringForceTwo;
        }
    }
    
    public int AILevelThreeCount{
        get{
            return aILevelThreeCount;
        }
    }
    
    public float AIPerceptionLookUpTimerThree{
        get{
            return aIPerceptionLookUpTimerThree;
        }
    }
    
    public float AIPerceptionLookUpTimerRandomPartThree{
        get{
            return aIPerceptionLookUpTimerRandomPartThree;
        }
    }
    
    public float AIDirectionLerpTimerThree{
        get{
            return aIDirectionLerpTimerThree;
        }
    }

    public float SteeringForceThree{
        get{
            return steeringForceThree;
        }
    }

    public int BulletBuffer{
        get{
            return bulletBuffer;
        }
    }

    public int BulletIndicatorBuffer{
        get{
            return bulletIndicatorBuffer;
        }
    }

    public int ShipBuffer{
        get{
            return shipBuffer;
        }
    }
    
    public float CanvasScale{
        get{
            return canvasScale;
        }
    }

    /// <summary>
    /// Same value as CanvasScale, since Awake sets both fields from the same expression.
    /// </summary>
    public float Scale{
        get{
            return scale;
        }
    }
    #endregion
}

/// <summary>
/// Serializable, so each public field of this type (rate and laterRate) shows as a nested group of
/// two ints in the Values inspector.
/// </summary>
[System.Serializable]
public class RatePopupValues{
    [SerializeField] private int afterSession;
    [SerializeField] private int minGameTime;
    
    /// <summary>
    /// Like Values, this class exposes its serialized fields through getters only, so code can read
    /// the thresholds but never set them.
    /// </summary>
    public int AfterSession{
        get{
            return afterSession;
        }
    }

    public int MinGameTime{
        get {
            return minGameTime;
        }
    }
}
