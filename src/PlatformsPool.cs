/*
 * Keeps pools of platform and switcher objects for each kind and side, handing them out and taking
 * them back so the scene reuses GameObjects instead of creating new ones. Awake registers the
 * component as the static Instance and prefills the left and right switcher lists, while the other
 * lists start empty and grow as items come back through AddItem. The Get methods pop the last
 * stored item, or clone the prefab when the matching list is empty, and then stamp the platform's
 * type and side on it. AddItem sends a returned object to the matching list and root Transform by
 * its switcher flag, runtime type and side, and deactivates it.
 */
using UnityEngine;
using DebugTools;
using static Enums;

public sealed class PlatformsPool : MonoBehaviour
{
	/// <summary>
	/// Set in both Awake and OnEnable, so it holds whichever pool component was most recently woken
	/// or enabled.
	/// </summary>
	public static PlatformsPool Instance;
	
	/// <summary>
	/// Each root Transform is the parent under which idle objects of one kind and side are parked,
	/// both when generated and when returned.
	/// </summary>
	public Transform rootOfDefaultLeftPlatforms;
	public Transform rootOfDefaultRightPlatforms;
	
	public Transform rootOfMortalLeftPlatforms;
	public Transform rootOfMortalRightPlatforms;
	
	public Transform rootOfEmptyLeftPlatforms;
	public Transform rootOfEmptyRightPlatforms;
	
	public Transform rootOfTimedLeftPlatforms;
	public Transform rootOfTimedRightPlatforms;
	
	public Transform rootOfRightSwitcherPlatforms;
	public Transform rootOfLeftSwitcherPlatforms;
	
	public Transform rootOfAttackerLeftPlatforms;
	public Transform rootOfAttackerRightPlatforms;

	/// <summary>
	/// Prefabs cloned to fill the pools, and cloned again to make an extra object when a list is
	/// empty at hand-out time.
	/// </summary>
	public DefaultPlatform defaultPlatformLeftPrefab;
	public DefaultPlatform defaultPlatformRightPrefab;
	
	public MortalPlatfrom mortalPlatfromLeftPrefab;
	public MortalPlatfrom mortalPlatfromRightPrefab;
	
	public EmptyPlatform emptyLeftPlatformPrefab;
	public EmptyPlatform emptyRightPlatformPrefab;
	
	public TimedPlatform timedLeftPlatformPrefab;
	public TimedPlatform timedRightPlatformPrefab;
	
	public RightSwitcher rightSwitcherPrefab;
	public LeftSwitcher leftSwitcherPrefab;
	
	public AttackerPlatform attackerLeftPlatformPrefab;
	public AttackerPlatform attackerRightPlatformPrefab;
	
	
	/// <summary>
	/// True only while CreatePoolOfPlatform runs, and that method runs synchronously inside Awake.
	/// </summary>
	public bool isLoading = false;
	//gen cound of platforms
	public int countDefaultPlatforms = 20;
	/// <summary>
	/// Copies per side made by the generators; for example, 40 here gives MortalLeftPlatfrom-0
	/// through MortalLeftPlatfrom-39. The default count above is shared by both default lists, so
	/// 20 yields 20 left and 20 right.
	/// </summary>
	public int countMortalLeftPlatforms = 40;
	public int countMortalRightPlatforms = 40;
	public int countEmptyLeftPlatforms = 30;
	public int countEmptyRightPlatforms = 30;
	public int countTimedLeftPlatforms = 40;
	public int countTimedRightPlatforms = 40;
	public int countRightSwitcherPlatforms = 10;		
	public int countLeftSwitcherPlatforms = 10;
	public int countAttackerLeftPlatforms = 40;
	public int countAttackerRightPlatforms = 40;

	/// <summary>
	/// Idle objects waiting to be handed out, one list per kind and side. Getters take from the end
	/// and returns are appended, so each list behaves as a stack.
	/// </summary>
	private BetterList<DefaultPlatform> defaultLeftPlatforms = new BetterList<DefaultPlatform>();
	private BetterList<DefaultPlatform> defaultRightPlatforms = new BetterList<DefaultPlatform>();
	
	private BetterList<MortalPlatfrom> mortalLeftPlatforms = new BetterList<MortalPlatfrom>();
	private BetterList<MortalPlatfrom> mortalRightPlatforms = new BetterList<MortalPlatfrom>();
	
	private BetterList<EmptyPlatform> emptyLeftPlatforms = new BetterList<EmptyPlatform>();
	private BetterList<EmptyPlatform> emptyRightPlatforms = new BetterList<EmptyPlatform>();

	private BetterList<TimedPlatform> timedLeftPlatforms = new BetterList<TimedPlatform>();
	private BetterList<TimedPlatform> timedRightPlatforms = new BetterList<TimedPlatform>();

	private BetterList<LeftSwitcher> leftSwitcherPlatforms = new BetterList<LeftSwitcher>();
	private BetterList<RightSwitcher> rightSwitcherPlatforms = new BetterList<RightSwitcher>();

	private BetterList<AttackerPlatform> attackerLeftPlatforms = new BetterList<AttackerPlatform>();
	private BetterList<AttackerPlatform> attackerRightPlatforms = new BetterList<AttackerPlatform>();

	//Comp
	private void Awake()
	{
		// Registers the singleton and then builds the pools in the same call, so they are filled
		// before this component's Start runs.
		Instance = this;
		CreatePoolOfPlatform();
	}
	
	
	private void Start ()
	{

	}
	public void OnEnable()
	{
		// Reassigns Instance on every enable, so re-enabling this component makes it the
		// registered pool again.
		Instance = this;
	}
	
	//---------------------------------
	//GEN pools
	private void CreatePoolOfPlatform()
	{
		isLoading = true;
		// Clearing before generating means a repeat run starts from empty lists instead of
		// appending to old entries.
		ClearAllPlatformsList();
		
		//gen switchers platforms
		GenerateSwitcherPlatforms();

		isLoading = false;
	}
	/// <summary>
	/// Clones the prefab and looks up component T on the clone's GameObject; GetComponent returns
	/// null if the clone carries no T.
	/// </summary>
	private T InstantiateObj <T> (Platform platformPrefab) where T : Platform
	{
		Platform pl = Instantiate(platformPrefab);
		
		return pl.GetComponent<T>();
	}	
	/// <summary>
	/// Switcher counterpart of the overload above; the static type of the argument picks the
	/// overload, so switcher prefabs end up here.
	/// </summary>
	private T InstantiateObj <T> (Switcher platformPrefab) where T : Switcher
	{
		Switcher sw = Instantiate(platformPrefab);
		
		return sw.GetComponent<T>();
	}

	//old
	private void GenerateDefaultPlatforms()
	{
		// Makes countDefaultPlatforms left copies and then the same number of right copies, each
		// initialised, named with its index, parked under its root and deactivated.
		// platformDirection is not set here: GetDefaultPlatform stamps it at hand-out, and
		// AddDefaultPlatformToPool later routes by it.
		Platform pl = null;
		int counter = 0;
		
		for(counter = 0; counter < countDefaultPlatforms; counter++)
		{
			pl = InstantiateObj<DefaultPlatform>(defaultPlatformLeftPrefab);
			pl.Init();
			
			pl.gameObject.name = "DefaultLeftPlatform-" + counter;
			
			pl.transform.parent = rootOfDefaultLeftPlatforms;
			pl.gameObject.SetActive(false);

			defaultLeftPlatforms.Add(pl as DefaultPlatform);
		}		
		
		for(counter = 0; counter < countDefaultPlatforms; counter++)
		{
			pl = InstantiateObj<DefaultPlatform>(defaultPlatformRightPrefab);
			pl.Init();
			
			pl.gameObject.name = "DefaultRightPlatform-" + counter;
			
			pl.transform.parent = rootOfDefaultRightPlatforms;
			pl.gameObject.SetActive(false);
			
			defaultRightPlatforms.Add(pl as DefaultPlatform);
		}
	}	
	
	private void GenerateEmptyPlatforms()
	{
		// Follows the same steps as the default generator, but with separate left and right counts
		// and with platformDirection set at creation.
		Platform pl = null;
		int counter = 0;
		
		for(counter = 0; counter < countEmptyLeftPlatforms; counter++)
		{
			pl = InstantiateObj<EmptyPlatform>(emptyLeftPlatformPrefab);
			pl.Init();

			pl.gameObject.name = "EmptyLeftPlatfrom-" + counter;
			// Because the side is stamped here, AddEmptyPlatformToPool can route the object by
			// side even before GetEmptyPlatform has handed it out.
			pl.platformDirection = PlatformDirection.Left;
			
			pl.transform.parent = rootOfEmptyLeftPlatforms;
			pl.gameObject.SetActive(false);
			
			emptyLeftPlatforms.Add(pl as EmptyPlatform);
		}
		
		for(counter = 0; counter < countEmptyRightPlatforms; counter++)
		{
			pl = InstantiateObj<EmptyPlatform>(emptyRightPlatformPrefab);
			pl.Init();
			
			pl.gameObject.name = "EmptyRightPlatfrom-" + counter;
			pl.platformDirection = PlatformDirection.Right;
			
			pl.transform.parent = rootOfEmptyRightPlatforms;
			pl.gameObject.SetActive(false);
			
			emptyRightPlatforms.Add(pl as EmptyPlatform);
		}		
	}
	
	private void GenerateMortalPlatforms()
	{
		Platform pl = null;
		int counter = 0;
		
		for(counter = 0; counter < countMortalLeftPlatforms; counter++)
		{
			pl = InstantiateObj<MortalPlatfrom>(mortalPlatfromLeftPrefab);
			pl.Init();

			pl.gameObject.name = "MortalLeftPlatfrom-" + counter;
			pl.platformDirection = PlatformDirection.Left;
			
			pl.transform.parent = rootOfMortalLeftPlatforms;
			pl.gameObject.SetActive(false);
			
			mortalLeftPlatforms.Add(pl as MortalPlatfrom);
		}
		
		for(counter = 0; counter < countMortalRightPlatforms; counter++)
		{
			pl = InstantiateObj<MortalPlatfrom>(mortalPlatfromRightPrefab);
			pl.Init();
			
			pl.gameObject.name = "MortalRightPlatfrom-" + counter;
			pl.platformDirection = PlatformDirection.Right;
			pl.transform.parent = rootOfMortalRightPlatforms;
			
			pl.gameObject.SetActive(false);
			
			mortalRightPlatforms.Add(pl as MortalPlatfrom);
		}
	}
	
	private void GenerateTimedPlatforms()
	{
		Platform pl = null;
		int counter = 0;
		
		for(counter = 0; counter < countTimedLeftPlatforms; counter++)
		{
			pl = InstantiateObj<TimedPlatform>(timedLeftPlatformPrefab);
			pl.Init();

			// Timed names also carry this pool's GameObject name, giving a pattern of
			// TimedLeftPlatform-, the pool name, a space and the index.
			pl.gameObject.name = "TimedLeftPlatform-" + this.gameObject.name + " " + counter;
			
			pl.transform.parent = rootOfTimedLeftPlatforms;
			pl.gameObject.SetActive(false);

			pl.platformDirection = PlatformDirection.Left;
			
			timedLeftPlatforms.Add(pl as TimedPlatform);
		}
			
		for(counter = 0; counter < countTimedRightPlatforms; counter++)
		{
			pl = InstantiateObj<TimedPlatform>(timedRightPlatformPrefab);
			pl.Init();

			pl.gameObject.name = "TimedRightPlatform-" + this.gameObject.name + " " + counter;
			
			pl.transform.parent = rootOfTimedRightPlatforms;
			pl.gameObject.SetActive(false);
			
			pl.platformDirection = PlatformDirection.Right;
			
			timedRightPlatforms.Add(pl as TimedPlatform);
		}
	}	
	
	//new
	private void GenerateSwitcherPlatforms()
	{
		// Switchers are made through the Switcher overload and get no Init call; apart from that
		// they are named, parked and deactivated like the platforms.
		Switcher pl = null;
		int counter = 0;
		
		for(counter = 0; counter < countLeftSwitcherPlatforms; counter++)
		{
			pl = InstantiateObj<LeftSwitcher>(leftSwitcherPrefab);

			pl.gameObject.name = "LeftSwitcher-" + counter;
			
			pl.transform.parent = rootOfLeftSwitcherPlatforms;
			pl.gameObject.SetActive(false);
			
			leftSwitcherPlatforms.Add(pl as LeftSwitcher);
		}
		
		for(counter = 0; counter < countRightSwitcherPlatforms; counter++)
		{
			pl = InstantiateObj<RightSwitcher>(rightSwitcherPrefab);
			
			pl.gameObject.name = "RightSwitcher-" + counter;
			pl.transform.parent = rootOfRightSwitcherPlatforms;
			
			pl.gameObject.SetActive(false);
			
			rightSwitcherPlatforms.Add(pl as RightSwitcher);
		}
		
	}	
	
	private void GenerateAttackerPlatforms()
	{
		// Builds the attacker lists the same way as the timed generator, setting each object's
		// side after it is parked.
		Platform pl = null;
		int counter = 0;
		
		for(counter = 0; counter < countAttackerLeftPlatforms; counter++)
		{
			pl = InstantiateObj<AttackerPlatform>(attackerLeftPlatformPrefab);
			pl.Init();
			
			pl.gameObject.name = "AttackerLeftPlatform-" + counter;
			
			pl.transform.parent = rootOfAttackerLeftPlatforms;
			pl.gameObject.SetActive(false);

			pl.platformDirection = PlatformDirection.Left;
			
			attackerLeftPlatforms.Add(pl as AttackerPlatform);
		}
		
		for(counter = 0; counter < countAttackerRightPlatforms; counter++)
		{
			pl = InstantiateObj<AttackerPlatform>(attackerRightPlatformPrefab);
			pl.Init();
			
			pl.gameObject.name = "AttackerRightPlatform-" + counter;
			
			pl.transform.parent = rootOfAttackerRightPlatforms;
			pl.gameObject.SetActive(false);
			
			pl.platformDirection = PlatformDirection.Right;
			
			attackerRightPlatforms.Add(pl as AttackerPlatform);
		}
	}
	//---------------------------------
	//Logic Platform pools
	private void ClearAllPlatformsList()
	{
		// Empties all twelve lists, one per kind and side.
		defaultLeftPlatforms.Clear();
		defaultRightPlatforms.Clear();
		
		mortalLeftPlatforms.Clear();
		mortalRightPlatforms.Clear();
		
		emptyLeftPlatforms.Clear();
		emptyRightPlatforms.Clear();
		
		timedLeftPlatforms.Clear();
		timedRightPlatforms.Clear();
		
		leftSwitcherPlatforms.Clear();
		rightSwitcherPlatforms.Clear();
		
		attackerLeftPlatforms.Clear();
		attackerRightPlatforms.Clear();
	}
	
	public Platform GetPlatformBy (PlatformType platformType)
	{
		// The side defaults to Left when none is given.
		return GetPlatformBy(platformType, PlatformDirection.Left);
	}
	public Platform GetPlatformBy (PlatformType platformType, PlatformDirection platformDirection)
	{
		// Dispatches by type to the per-kind getter. Switchers have their own getters, and any
		// PlatformType value not listed here falls through to the exception.
		if(platformType == PlatformType.DEFAULT)
		{
			return GetDefaultPlatform(platformDirection);
		}
		else if (platformType == PlatformType.EMPTY)
		{
			return GetEmptyPlatform(platformDirection);
		}
		else if (platformType == PlatformType.MORTAL)
		{
			return GetMortalPlatform(platformDirection);
		}
		else if (platformType == PlatformType.TIMED)
		{
			return GetTimedPlatform(platformDirection);
		}
		else if (platformType == PlatformType.Attacker)
		{
			return GetAttackerPlatform(platformDirection);
		}
		else	
		{
			throw new System.Exception("Incorrect type");
		}
	}
	public DefaultPlatform GetDefaultPlatform (PlatformDirection platformDirection)
	{
		if(platformDirection == PlatformDirection.Left)
		{
			DefaultPlatform pl = null;

			// An empty list does not fail the call. A fresh prefab clone is returned instead; it
			// is not named or parented here, and it joins the pool once it comes back through
			// AddItem.
			if(defaultLeftPlatforms.size == 0)
			{
				pl = InstantiateObj<DefaultPlatform>(defaultPlatformLeftPrefab);
			}
			else
			{
				pl = GetNextObject<DefaultPlatform>(defaultLeftPlatforms);
			}
			
			// Type and side are stamped on every hand-out, whether the object came from the list
			// or is a new clone, so AddItem can later send it back to this same list.
			pl.platformType = PlatformType.DEFAULT;
			pl.platformDirection = PlatformDirection.Left;
				
			return pl;
		}
		else if (platformDirection == PlatformDirection.Right)
		{
			DefaultPlatform pl = null;
			
			if(defaultRightPlatforms.size == 0)
			{
				pl = InstantiateObj<DefaultPlatform>(defaultPlatformRightPrefab);
			}
			else
			{
				pl = GetNextObject<DefaultPlatform>(defaultRightPlatforms);
			}

			pl.platformType = PlatformType.DEFAULT;
			pl.platformDirection = PlatformDirection.Right;
				
			return pl;
		}
		else
		{
			// Reached for any PlatformDirection value other than Left and Right.
			throw new System.Exception("No realize this direction");
		}
	}
	
	public MortalPlatfrom GetMortalPlatform (PlatformDirection platformDirection)
	{
		if(platformDirection == PlatformDirection.Left)
		{
			MortalPlatfrom pl = null;
			
			// Uses the same pop-or-clone pattern as GetDefaultPlatform and stamps MORTAL with the
			// requested side.
			if(mortalLeftPlatforms.size == 0)
			{
				pl = InstantiateObj<MortalPlatfrom>(mortalPlatfromLeftPrefab);
			}
			else
			{
				pl = GetNextObject<MortalPlatfrom>(mortalLeftPlatforms);
			}
			
			pl.platformType = PlatformType.MORTAL;
			pl.platformDirection = PlatformDirection.Left;
			
			return pl;
		}
		else if (platformDirection == PlatformDirection.Right)
		{
			MortalPlatfrom pl = null;
			
			if(mortalRightPlatforms.size == 0)
			{
				pl = InstantiateObj<MortalPlatfrom>(mortalPlatfromRightPrefab);
			}
			else
			{
				pl = GetNextObject<MortalPlatfrom>(mortalRightPlatforms);
			}
			
			pl.platformType = PlatformType.MORTAL;
			pl.platformDirection = PlatformDirection.Right;
			
			return pl;
		}
		else
		{
			throw new System.Exception("No realize this direction");
		}
	}

	public EmptyPlatform GetEmptyPlatform (PlatformDirection platformDirection)
	{
		if(platformDirection == PlatformDirection.Left)
		{
			EmptyPlatform pl = null;
			
			// Uses the same pop-or-clone pattern and stamps EMPTY with the requested side.
			if(emptyLeftPlatforms.size == 0)
			{
				pl = InstantiateObj<EmptyPlatform>(emptyLeftPlatformPrefab);
			}
			else
			{
				pl = GetNextObject<EmptyPlatform>(emptyLeftPlatforms);
			}
			
			pl.platformType = PlatformType.EMPTY;
			pl.platformDirection = PlatformDirection.Left;
			
			return pl;
		}
		else if (platformDirection == PlatformDirection.Right)
		{
			EmptyPlatform pl = null;
			
			if(emptyRightPlatforms.size == 0)
			{
				pl = InstantiateObj<EmptyPlatform>(emptyRightPlatformPrefab);
			}
			else
			{
				pl = GetNextObject<EmptyPlatform>(emptyRightPlatforms);
			}
			
			pl.platformType = PlatformType.EMPTY;
			pl.platformDirection = PlatformDirection.Right;
			
			return pl;
		}
		else
		{
			throw new System.Exception("No realize this direction");
		}
	}
	
	public TimedPlatform GetTimedPlatform(PlatformDirection platformDirection)
	{
		if(platformDirection == PlatformDirection.Left)
		{
			TimedPlatform pl = null;
			
			// Uses the same pop-or-clone pattern and stamps TIMED with the requested side.
			if(timedLeftPlatforms.size == 0)
			{
				pl = InstantiateObj<TimedPlatform>(timedLeftPlatformPrefab);
			}
			else
			{
				pl = GetNextObject<TimedPlatform>(timedLeftPlatforms);
			}
			
			pl.platformType = PlatformType.TIMED;
			pl.platformDirection = PlatformDirection.Left;
			
			return pl;
		}
		else if (platformDirection == PlatformDirection.Right)
		{
			TimedPlatform pl = null;
			
			if(timedRightPlatforms.size == 0)
			{
				pl = InstantiateObj<TimedPlatform>(timedRightPlatformPrefab);
			}
			else
			{
				pl = GetNextObject<TimedPlatform>(timedRightPlatforms);
			}
			
			pl.platformType = PlatformType.TIMED;
			pl.platformDirection = PlatformDirection.Right;
			
			return pl;
		}
		else
		{
			throw new System.Exception("No realize this direction");
		}
	}
	
	public LeftSwitcher GetLeftSwitcherPlatform()
	{
		// When the list is empty, the clone is named, parented and deactivated just like a
		// generated switcher. Callers therefore receive an inactive object on both paths and must
		// activate it themselves.
		if(leftSwitcherPlatforms.size == 0)
		{
			// This clone is made from the prefab's GameObject with the component looked up
			// afterwards, rather than through InstantiateObj.
			LeftSwitcher temp = Instantiate(leftSwitcherPrefab.gameObject).GetComponent<LeftSwitcher>();
			temp.gameObject.name = "LeftSwitcher additional-Clone";
			temp.transform.parent = rootOfLeftSwitcherPlatforms;
						
			temp.gameObject.SetActive(false);

			return temp;
		}
		
		return GetNextObject<LeftSwitcher>(leftSwitcherPlatforms);
	}
	
	public RightSwitcher GetRightSwitcherPlatform()
	{
		if(rightSwitcherPlatforms.size == 0)
		{
			RightSwitcher temp = Instantiate(rightSwitcherPrefab.gameObject).GetComponent<RightSwitcher>();
			temp.gameObject.name = "RightSwitcher additional-Clone";
			temp.transform.parent = rootOfRightSwitcherPlatforms;
			
			temp.gameObject.SetActive(false);
			
			return temp;
		}

		return GetNextObject<RightSwitcher>(rightSwitcherPlatforms);		
	}
	
	public AttackerPlatform GetAttackerPlatform (PlatformDirection platformDirection)
	{
		if(platformDirection == PlatformDirection.Left)
		{
			AttackerPlatform pl = null;
			
			// Uses the same pop-or-clone pattern and stamps Attacker with the requested side.
			if(attackerLeftPlatforms.size == 0)
			{
				pl = InstantiateObj<AttackerPlatform>(attackerLeftPlatformPrefab);
			}
			else
			{
				pl = GetNextObject<AttackerPlatform>(attackerLeftPlatforms);
			}
			
			pl.platformType = PlatformType.Attacker;
			pl.platformDirection = PlatformDirection.Left;
			
			return pl;
		}
		else if (platformDirection == PlatformDirection.Right)
		{
			AttackerPlatform pl = null;
			
			if(attackerRightPlatforms.size == 0)
			{
				pl = InstantiateObj<AttackerPlatform>(attackerRightPlatformPrefab);
			}
			else
			{
				pl = GetNextObject<AttackerPlatform>(attackerRightPlatforms);
			}
			
			pl.platformType = PlatformType.Attacker;
			pl.platformDirection = PlatformDirection.Right;
			
			return pl;
		}
		else
		{
			throw new System.Exception("No realize this direction");
		}
	}

	/// <summary>
	/// Pops the last element: with size 3 it returns list[2] and leaves size 2, so the most
	/// recently returned object is reused first. Every getter checks size before calling this; an
	/// empty list throws ArgumentException.
	/// </summary>
	private T GetNextObject <T> (BetterList<T> list)
	{
		lock(list)
		{
			if(list != null && list.size > 0)
			{
				T element = list[list.size - 1];
				list.RemoveAt(list.size - 1);
				
				return element;
			}
			else
			{
				throw new System.ArgumentException("list is null or empty");
			}
		}
	}
	
	//-----------------------------------
	//Return items in pool
	public void AddItem <T> (T item) where T : MonoBehaviour
	{
		// The item is read as a Platform, so it must be a Platform subclass. The switcher flag is
		// checked first and takes precedence over the type checks below.
		if((item as Platform).isPlatformSwitcher)
		{
			// On this route only the platform's attached switcher is stored in a list; the
			// platform object itself is only deactivated at the end.
			AddedSwitcherInPool<T>(item);
		}
		else
		{
			// The first matching check wins, so a type derived from an earlier one in this chain
			// would be sent to the earlier pool.
			if(item is DefaultPlatform)
			{
				AddDefaultPlatformToPool(item as DefaultPlatform);
			}
			else if (item is MortalPlatfrom)
			{
				AddMortalPlatformToPool(item as MortalPlatfrom);
			}
			else if (item is EmptyPlatform)
			{
				AddEmptyPlatformToPool(item as EmptyPlatform);	
			}
			else if (item is AttackerPlatform)
			{
				AddAttackerPlatformToPool(item as AttackerPlatform);	
			}
			else if (item is TimedPlatform)
			{
				AddTimedPlatformToPool(item as TimedPlatform);	
			}
			else
			{
				// Any other Platform subtype throws here, before the final deactivation runs.
				throw new System.TypeUnloadedException("No type found");
			}
			
		}
		// Runs after every route that did not throw. For non-switchers ConfigReset has already
		// deactivated the object, but on the switcher route only the switcher was deactivated
		// until this line.
		item.gameObject.SetActive(false);
	}
		
	private void AddDefaultPlatformToPool(DefaultPlatform item)
	{
		// ConfigReset first parks the item under the default-right root, and the branch below then
		// reparents it to the root for its side.
		ConfigReset<DefaultPlatform>(item);
		
		if(item.platformDirection == PlatformDirection.Left)
		{
			defaultLeftPlatforms.Add(item);
			// Setting Transform.parent keeps the world position, so the item stays at the
			// default-right root's world position, now under this root.
			item.transform.parent = rootOfDefaultLeftPlatforms;
		}
		else if (item.platformDirection == PlatformDirection.Right)
		{
			defaultRightPlatforms.Add(item);
			item.transform.parent = rootOfDefaultRightPlatforms;
		}
		else
		{
			// An item whose side is neither Left nor Right is reported and not stored, so it stays
			// inactive under the default-right root and is not handed out again.
			DebugTools.DebugTools.DebugException(new System.Exception("this platform is not empty"));
		}
			
	}
	
	private void AddEmptyPlatformToPool(EmptyPlatform item)
	{
		// Applies the same reset-then-route steps used for default platforms.
		ConfigReset<EmptyPlatform>(item);
		
		if(item.platformDirection == PlatformDirection.Left)
		{
			emptyLeftPlatforms.Add(item);
			item.transform.parent = rootOfEmptyLeftPlatforms;
		}
		else if (item.platformDirection == PlatformDirection.Right)
		{
			emptyRightPlatforms.Add(item);
			item.transform.parent = rootOfEmptyRightPlatforms;
		}
		else
		{
			DebugTools.DebugTools.DebugException(new System.Exception("this platform is not empty"));
		}
		
	}

	private void AddMortalPlatformToPool(MortalPlatfrom item)
	{
		// Applies the same reset-then-route steps, sending mortal platforms to their side's list.
		ConfigReset<MortalPlatfrom>(item);
		
		if(item.platformDirection == PlatformDirection.Left)
		{
			mortalLeftPlatforms.Add(item);
			item.transform.parent = rootOfMortalLeftPlatforms;
		}
		else if (item.platformDirection == PlatformDirection.Right)
		{
			mortalRightPlatforms.Add(item);
			item.transform.parent = rootOfMortalRightPlatforms;
		}
		else
		{
			DebugTools.DebugTools.DebugException(new System.Exception("this platform is not timed"));
		}
	}

	private void AddTimedPlatformToPool(TimedPlatform item)
	{
		// Applies the same reset-then-route steps, sending timed platforms to their side's list.
		ConfigReset<TimedPlatform>(item);
		
		if(item.platformDirection == PlatformDirection.Left)
		{
			timedLeftPlatforms.Add(item);
			item.transform.parent = rootOfTimedLeftPlatforms;
		}
		else if (item.platformDirection == PlatformDirection.Right)
		{
			timedRightPlatforms.Add(item);
			item.transform.parent = rootOfTimedRightPlatforms;
		}
		else
		{
			DebugTools.DebugTools.DebugException(new System.Exception("this platform is not timed"));
		}
		
	}

	private void AddAttackerPlatformToPool(AttackerPlatform item)
	{
		// Applies the same reset-then-route steps, sending attacker platforms to their side's
		// list.
		ConfigReset<AttackerPlatform>(item);
		
		if(item.platformDirection == PlatformDirection.Left)
		{
			attackerLeftPlatforms.Add(item);
			item.transform.parent = rootOfAttackerLeftPlatforms;
		}
		else if (item.platformDirection == PlatformDirection.Right)
		{
			attackerRightPlatforms.Add(item);
			item.transform.parent = rootOfAttackerRightPlatforms;
		}
		else
		{
			DebugTools.DebugTools.DebugException(new System.Exception("this platform is not attacker"));
		}
	}
		
	private void AddedSwitcherInPool <T>(T item) where T : MonoBehaviour
	{
		Platform pl = item as Platform;
		
		if(pl != null)
		{
			// The stored object is the platform's switcher field, so the platform must be both
			// flagged as a switcher and have that field set.
			if(pl.isPlatformSwitcher && pl.switcher != null)
			{
				if(pl.switcher.switcherDirection == PlatformDirection.Left)
				{
					// The Contains check skips a switcher already in the list, so returning it
					// twice cannot place it in the list twice and later hand out the same object
					// to two callers.
					if(leftSwitcherPlatforms.Contains(pl.switcher as LeftSwitcher))
					{
					}
					else
					{
						leftSwitcherPlatforms.Add(pl.switcher as LeftSwitcher);
							// return platform to root
						pl.switcher.transform.parent = rootOfLeftSwitcherPlatforms;
						// This sets the world position after parenting, unlike ConfigReset, which
						// sets the local position.
						pl.switcher.transform.position = Vector3.zero;
						pl.switcher.gameObject.SetActive(false);
					}
				}
				else if(pl.switcher.switcherDirection == PlatformDirection.Right)
				{
					if(rightSwitcherPlatforms.Contains(pl.switcher as RightSwitcher))
					{
					}
					else
					{
						rightSwitcherPlatforms.Add(pl.switcher as RightSwitcher);
						pl.switcher.transform.parent = rootOfRightSwitcherPlatforms;
						pl.switcher.transform.position = Vector3.zero;
						pl.switcher.gameObject.SetActive(false);
					}
				}	
				else
				{
					// For a side other than Left and Right the problem is reported and the
					// switcher is left where it is.
					DebugTools.DebugTools.DebugError("Direction not implement");
				}
			}
			else
			{
				DebugTools.DebugTools.DebugError("Switcher is broken");
			}
		}
		else
		{
			DebugTools.DebugTools.DebugError("Switcher is broken, platform is null.");
		}
		
	}
	
	private void ConfigReset <T> (T item) where T : MonoBehaviour
	{
		// Every item is first parented under rootOfDefaultRightPlatforms whatever its kind, and
		// the callers move Left and Right items to their own roots right after.
		item.transform.parent = rootOfDefaultRightPlatforms;
		// Position and scale are reset relative to that root, discarding any offset or scaling the
		// object picked up while in play.
		item.transform.localPosition = Vector3.zero;
		item.transform.localScale = Vector3.one;
		item.gameObject.SetActive(false);	
	}
}
