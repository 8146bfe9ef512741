/*
 * Drives a NavMesh creature that roams between spawn points and can be killed by the object tagged
 * "Truck". Each frame, Update picks one branch from IsStatic, IsDynamic, isrunning and isDied. In
 * every branch, a truck closer than StoppingDistance that is playing "jumpAttack" at an angle
 * under 150 degrees schedules Damage. Once counter reaches health, the creature plays its death
 * clip, loses its tag and collider, and Die destroys it five seconds later. Start must run first,
 * since it fills points and caches the NavMeshAgent and Animation components.
 */
using UnityEngine;

public class RandomMove : MonoBehaviour {
	public Transform[] points;

	private Transform startposition;
	private Transform target;
	private NavMeshAgent nav;

	public string anim_idle;
	public string anim_walk;
	public string anim_death;
	public string anim_run;
	public string anim_attack;

	/// <summary>
	/// Straight-line radius around the truck inside which jumpAttack hits are counted.
	/// </summary>
	public float StoppingDistance;

	private Animation anim;
	private RaycastHit hit;

	public GameObject Spawnpoints;
	private Ray ray;

	public bool IsStatic;
	public bool IsDynamic;
	public bool isrunning;

	public bool isDied;

	/// <summary>
	/// Set once a flee target has been picked in the static-running branch. It is cleared when the
	/// truck leaves the 30-unit range, so each new approach rerolls the target.
	/// </summary>
	private bool isran;

	public float runspeed = 5.0f;
	public float normalspeed = 3.5f;

	/// <summary>
	/// Hits taken so far, raised only by Damage. With health 3, three Damage calls bring it to 3,
	/// and the next qualifying frame kills.
	/// </summary>
	private int counter;

	public int health;

	void Start(){
	
		counter = 0;

		// Copies the children of Spawnpoints into points by index, so the array needs at least as
		// many slots as there are children.
		for (int i = 0; i < Spawnpoints.transform.childCount; i++) {
			points [i] = Spawnpoints.transform.GetChild (i);
			}

		// Random.Range with int arguments excludes the upper bound, so the index falls in 0 to 49.
		startposition = points[Random.Range(0, 50)];



		target = startposition;


		nav = GetComponent<NavMeshAgent> ();

		anim = GetComponent<Animation> ();
	}

	void Update() {
	

		// Static and not running: the creature never moves here; it only checks for hits.
		if(IsStatic && !isrunning){
			Transform Truck = GameObject.FindGameObjectWithTag("Truck").transform;
		
			if(Vector3.Distance(this.transform.position, Truck.position) < (StoppingDistance))
			

			{
				print("under stopping distance");

				if(GameObject.FindGameObjectWithTag("Truck").animation.IsPlaying("jumpAttack")){

					// take angle

					Vector3 toOther = this.transform.position - Truck.position;
					// Measures the angle between the truck-to-creature offset and the truck's
					// facing; under 150 degrees counts as a hit.
					float angle = Vector3.Angle(toOther , Truck.forward);

					if(angle < 150){

						print("animation got ture");

						print("counter= "+counter);

						if(counter >= health){

							// The isDied guard keeps the death sequence from replaying on later
							// frames while the truck stays in range.
							if(!isDied){
							
								print("is died in iff");

								anim.Play(anim_death);

								Invoke("Die",5.0f);

								isDied = true;

								GetComponent<BoxCollider>().enabled = false;

								gameObject.tag = "Untagged";

		                      	GetComponent<BoxCollider>().enabled = false;

		                      	counter = 0;

							}
	
					}else{
							print(counter);
							// One hit at a time is queued, to land two seconds later.
							if(!IsInvoking("Damage")) Invoke("Damage", 2.0f);
						

					}

				}

				}


			}
		

		}else if(IsStatic && isrunning){
			Transform Truck = GameObject.FindGameObjectWithTag("Truck").transform;

			print("yes i m attw");
			
			if(Vector3.Distance(this.transform.position, Truck.position) < (StoppingDistance))
				

			{

				if(GameObject.FindGameObjectWithTag("Truck").animation.IsPlaying("jumpAttack")){

					// take angle
					
					Vector3 toOther = this.transform.position - Truck.position;
					float angle = Vector3.Angle(toOther , Truck.forward);
					print("Angle: " + angle);

					if(angle < 150){
					
						print("counter= "+counter);
						
						if(counter >= health){
							
							// ClampForever holds the last death frame instead of looping, so the
							// body stays down until Die runs.
							anim[anim_death].wrapMode = WrapMode.ClampForever;
							anim.Play(anim_death);
							isDied = true;
							Invoke("Die", 5.0f);
							nav.Stop();
							GetComponent<BoxCollider>().enabled = false;
							
							gameObject.tag = "Untagged";
							
							counter = 0;
							
						}else{
							print(counter);
							if(!IsInvoking("Damage")) Invoke("Damage", 2.0f);
							
							
						}
						
					}
					
				}
				
				
			}

			// Flee zone: within 30 units the creature runs at runspeed toward random points. It
			// picks a new point whenever it comes within 3 units of the current target.
			if(Vector3.Distance(this.transform.position, Truck.position) < (30)){
				if(!isDied){

					if (Vector3.Distance (transform.position, target.position) <= 3) {
						target = points[Random.Range(0, 50)];
					}


					if(!isran){

						target = points[Random.Range(0, 50)];
						isran = true;
					
					}

					nav.SetDestination (target.position);

					anim.Play (anim_run);

					nav.speed = runspeed;
				}

			}else if(!isDied){
				// Outside 30 units it halts and idles. Clearing isran makes the next approach pick
				// a fresh target.
				nav.Stop();
				anim.Play (anim_idle);

				isran = false;
			}

		}else if(IsDynamic && isrunning){
			// Dynamic and running: same hit check as above, but outside the flee zone it keeps
			// walking at normalspeed instead of stopping.
			Transform Truck = GameObject.FindGameObjectWithTag("Truck").transform;
			
			if(Vector3.Distance(this.transform.position, Truck.position) < (StoppingDistance))
				
				
			{
				
				if(GameObject.FindGameObjectWithTag("Truck").animation.IsPlaying("jumpAttack")){
					
					// take angle
					
					Vector3 toOther = this.transform.position - Truck.position;
					float angle = Vector3.Angle(toOther , Truck.forward);
					
					if(angle < 150){
						
						if(counter >= health){
							
							if(!isDied){
								
								print("is died in iff");
								
								anim.Play(anim_death);
								
								Invoke("Die",5.0f);
								
								isDied = true;

								nav.Stop();
								
								GetComponent<BoxCollider>().enabled = false;
								
								gameObject.tag = "Untagged";
								
								GetComponent<BoxCollider>().enabled = false;
								
								counter = 0;
								
							}
							
						}else{
							print(counter);
							if(!IsInvoking("Damage")) Invoke("Damage", 2.0f);
							
							
						}
						
					}
					
				}
				
				
			}
			
			if(Vector3.Distance(this.transform.position, Truck.position) < (30)){
				if(!isDied){
					if (Vector3.Distance (transform.position, target.position) <= 3) {
						target = points[Random.Range(0, 50)];
					}
					
					nav.SetDestination (target.position);

					
					anim.Play (anim_run);
					
					nav.speed = runspeed;
				}
				
			}else if(!isDied){
				

				nav.speed = normalspeed;

				anim.Play (anim_walk);

				nav.SetDestination (target.position);
				
				if (Vector3.Distance (transform.position, target.position) <= 3) {
					target = points[Random.Range(0, 50)];
				}
			}
			
		}else if(IsDynamic && !isDied){

			// Dynamic, not running and alive: it wanders between points and never switches to run
			// speed.
			print ("isdynamic");

			anim.Play (anim_walk);
		
			nav.SetDestination (target.position);
			
			if (Vector3.Distance (transform.position, target.position) <= 3) {
				target = points[Random.Range(0, 50)];
			}

			Transform Truck = GameObject.FindGameObjectWithTag("Truck").transform;
			
			if(Vector3.Distance(this.transform.position, Truck.position) < (StoppingDistance))
				
				
			{

				print("under stopping distance dynamic");

				if(GameObject.FindGameObjectWithTag("Truck").animation.IsPlaying("jumpAttack")){
				
				print("animation got ture dynamic");
						
				print("is died in iff");

					// take angle
					
					Vector3 toOther = this.transform.position - Truck.position;
					float angle = Vector3.Angle(toOther , Truck.forward);
					
					if(angle < 150){
						
						if(counter >= health){
								
								anim.Play(anim_death);
								
								// Setting isDied also keeps this branch from being entered again,
								// since its condition requires !isDied.
								isDied = true;

								Invoke("Die", 5.0f);

								gameObject.tag = "Untagged";


								nav.Stop();

								GetComponent<BoxCollider>().enabled = false;
							
						}else{
							print(counter);
							if(!IsInvoking("Damage")) Invoke("Damage", 2.0f);
							
							
						}
						
					}
					
				}
			}

		}
	}


	void OnCollisionEnter(Collision coll){

		if(coll.collider.gameObject.tag == "Truck"){

		}

	}


	/// <summary>
	/// Called through Invoke two seconds after a qualifying hit. The IsInvoking guards allow only
	/// one pending call, so a continuous jumpAttack adds about one hit every two seconds.
	/// </summary>
	public void Damage(){
	
		counter++;
	
	}

	/// <summary>
	/// Runs five seconds after death, so the death clip plays before the object is destroyed.
	/// </summary>
	public void Die(){

		Destroy(gameObject);
	}

}
