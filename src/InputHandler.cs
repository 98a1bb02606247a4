/*
 * Turns keyboard, mouse and touch input into calls on the player, the GUI controller, the camera
 * rig and the trap handler. Awake finds sibling components, cameras and layer indices. Start then
 * joins the five gameplay layers into the raycast mask, so world raycasts hit nothing before Start
 * has run. Update handles button presses, and LateUpdate sends pointer input through the touch
 * path, the mouse path or both. Each pointer path first moves the player along a camera-relative
 * stick direction. It then checks the GUI layer, raycasts into the world and dispatches on the
 * layer hit and on the press phase.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class InputHandler : MonoBehaviour {
	public bool playerHold;
	/// <summary>
	/// When false, every button except Pause is ignored, and so is all pointer handling.
	/// </summary>
	public bool allowInput = true;
	int layerGround;
	int layerUnits;
	int layerTraps;
	int layerNodes;
	int layerDirectionalArrows;
	/// <summary>
	/// Unlike the layer* ints, which hold layer indices compared against GameObject.layer, this
	/// holds a bit mask (1 &lt;&lt; index), as Physics.Raycast expects.
	/// </summary>
	LayerMask layerGui = new LayerMask();
	
	GameController game;
	TrapHandler trapHandler;
	Camera mainCamera = null;
	Camera guiCamera = null;
	CameraDrag camDrag;
	/// <summary>
	/// Covers only the five gameplay layers, so world raycasts pass through GUI colliders.
	/// </summary>
	LayerMask rayMask = new LayerMask();
	bool mouseDown = false;
	/// <summary>
	/// Mouse button 0 as a small state machine: empty while idle, "Began" on the first pressed
	/// frame, "Hold" while held, and "Ended" for one release frame before it returns to empty.
	/// </summary>
	string mouseState = string.Empty;
	
	void Awake () {
		game = GetComponent<GameController>();
		trapHandler = GetComponent<TrapHandler>();
		// Each lookup runs only when the field is still unset; a layer index of 0 counts as unset
		// and is looked up by name.
		if (!mainCamera) {
			mainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
		}
		// CameraDrag is read from the parent of the MainCamera object, so the camera must sit
		// under a rig that has that component.
		camDrag = GameObject.FindGameObjectWithTag("MainCamera").transform.parent.GetComponent<CameraDrag>();
		if (!guiCamera) {
			guiCamera = GameObject.FindGameObjectWithTag("GUICamera").GetComponent<Camera>();
		}
		if (layerGround == 0) {
			layerGround = LayerMask.NameToLayer("Ground");
		}
		if (layerUnits == 0) {
			layerUnits = LayerMask.NameToLayer("Units");
		}
		if (layerTraps == 0) {
			layerTraps = LayerMask.NameToLayer("Traps");
		}
		if (layerNodes == 0) {
			layerNodes = LayerMask.NameToLayer("Nodes");
		}
		if (layerDirectionalArrows == 0) {
			layerDirectionalArrows = LayerMask.NameToLayer("DirectionalArrows");
		}
		if (layerGui == 0) {
			layerGui = 1 << LayerMask.NameToLayer("GUI");
		}
	}
	
	void Start () {
		rayMask = (1 << layerGround | 1 << layerUnits | 1 << layerNodes | 1 << layerTraps | 1 << layerDirectionalArrows );
	}
	
	void Update () {
		// Pause is read before the allowInput and pause gate, so it still works while paused.
		// While a trap is selected it cancels the placement; otherwise it closes the last GUI
		// window.
		if (Input.GetButtonDown("Pause")) {
			if (trapHandler.Spawning) {
				trapHandler.ClearTrapSelection();
			} else {
				game.guiController.DismissLastWindow();
			}
		}
		if (allowInput && !GameController.isPaused) {
			if (Input.GetButtonDown("Attack")) {
				game.player.Attack();
			}
			if (Input.GetButtonDown("Skill1")) {
				game.player.Skill1();
			}
			if (Input.GetButtonDown("Skill2")) {
				game.player.Skill2();
			}
			if (Input.GetButtonDown("ReleaseWave")) {
				game.guiController.OnClickReleaseWave();
			}
			if (Input.GetButtonDown("MPPotion")) {
				game.guiController.OnClickMpPotion();
			}
			if (Input.GetButtonDown("HPPotion")) {
				game.guiController.OnClickHpPotion();
			}
			if (Input.GetButtonDown("TurnCamLeft")) {
				camDrag.RotateCamLeft();
			}
			if (Input.GetButtonDown("TurnCamRight")) {
				camDrag.RotateCamRight();
			}
			// Slot numbers are 1-based; TrapHandler subtracts one to index its four slots.
			if (Input.GetButtonDown("Trap1")) {
				trapHandler.OnPressTrap(1);
			}
			if (Input.GetButtonDown("Trap2")) {
				trapHandler.OnPressTrap(2);
			}
			if (Input.GetButtonDown("Trap3")) {
				trapHandler.OnPressTrap(3);
			}
			if (Input.GetButtonDown("Trap4")) {
				trapHandler.OnPressTrap(4);
			}
			if (Input.GetButtonDown("SellTrap")) {
				game.guiController.OnClickRemoveTrap();
			}
		}
	}
	
	/// <summary>
	/// Pointer handling runs every frame, so a press that begins and ends between two physics steps
	/// (a fast tap, or time slowed while a trap is placed) is still seen.
	/// </summary>
	void LateUpdate () {
		if (allowInput && !GameController.isPaused) {
			// In the editor both paths run in the same frame, so touch input and mouse input are
			// each handled.
			if (Application.isMobilePlatform) {
				HandleInputMobile();
			} else if (Application.isEditor) {
				HandleInputMobile();
				HandleInput();
			} else {
				HandleInput();
			}
		}
	}
	
	void OnClickGround(Vector3 hitPoint) {
	}
	
	void OnPressDirectionalArrows (Vector3 hitPoint) {
		trapHandler.OnRotatePlacingTrap(hitPoint);
	}
	
	void OnReleaseDirectionalArrows () {
		trapHandler.OnReleaseRotateTrap();
	}
	
	void OnClickUnit (GameObject unitGo) {
		// Only objects that have an Enemy component are forwarded; other units on the layer are
		// ignored.
		Enemy enemy = unitGo.GetComponent<Enemy>();
		if (enemy != null) {
			game.player.OnClickOnEnemy(enemy);
		}
	}
	
	void OnClickTrap (GameObject trapGo) {
		trapHandler.OnClickTrap(trapGo);
	}
	
	void OnClickNode (GameObject tileGo) {
	}
	
	void OnHoverNode (Collider tileCollider) {
		GridNode node = tileCollider.GetComponent<GridNode>();
		trapHandler.OnHoverNode(node);
	}
	
	void OnClearHover() {
		trapHandler.OnClearHover();
	}
	
	public void OnClickOnNothing () {
	}
	
	public void OnClickDirection (Vector3 point, TouchPhase phase) {
		// Began and Moved both count as a press and Ended as a release; Stationary and Canceled
		// send nothing.
		if (phase.Equals(TouchPhase.Began) || phase.Equals(TouchPhase.Moved)) {
			game.player.OnClickDirection(point, "press");
		} else if (phase.Equals(TouchPhase.Ended)) {
			game.player.OnClickDirection(point, "release");
		}
	}
	
	public void OnClickDirection2 (Vector3 point, string state) {
		// Mouse counterpart keyed on mouseState; an empty state sends nothing.
		if (state.Equals("Began") || state.Equals("Hold")) {
			game.player.OnClickDirection(point, "press");
		} else if (state.Equals("Ended")) {
			game.player.OnClickDirection(point, "release");
		}
	}
	
	void HandleInputMobile() {
		// Axes are doubled, turned into camera space and flattened. For example, a full forward
		// push gives (0,0,2); with the camera pitched 45° down this becomes about (0,-1.41,1.41),
		// and flattening leaves a step of about 1.41.
		float hInput = CrossPlatformInputManager.GetAxis("Horizontal") * 2;
	    float vInput = CrossPlatformInputManager.GetAxis("Vertical") * 2;
		Vector3 targetDir = new Vector3(hInput, 0, vInput);
		Vector3 finalDir = mainCamera.transform.TransformDirection(targetDir);
		finalDir.y = 0;
		Vector3 finalPoint = game.player.transform.position + finalDir;
		// Inputs shorter than 0.1 are treated as idle, so MoveTo is not called every frame.
		if (finalDir.magnitude > 0.1f) {
			game.player.MoveTo(finalPoint);
		}
		Touch[] touches = Input.touches;
		// Touches are handled one by one, so two fingers in one frame each raycast and dispatch.
		foreach (Touch touch in touches) {
			// A touch over a GUI collider only clears the node hover; the world raycast and the
			// direction call are skipped.
			if (CheckMouseOnGui(touch.position)) {
				OnClearHover();
			} else {
				Ray ray = mainCamera.ScreenPointToRay(touch.position);
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit, 500, rayMask)) {
					if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved) {
						if (hit.collider.gameObject.layer == layerGround) {
							OnClickGround(hit.point);
						} else if (hit.collider.gameObject.layer == layerDirectionalArrows) {
							OnPressDirectionalArrows(hit.point);
						}
						if (touch.phase == TouchPhase.Began) {
							if (hit.collider.gameObject.layer == layerNodes) {
								OnClickNode(hit.collider.gameObject);
							}
						} else if (touch.phase == TouchPhase.Moved) {
							if (hit.collider.gameObject.layer == layerNodes) {
								OnHoverNode(hit.collider);
							} else {
								OnClearHover();
							}
						}
					} else if (touch.phase == TouchPhase.Ended) {
						if (hit.collider.gameObject.layer == layerUnits) {
							OnClickUnit(hit.collider.gameObject);
						} else if (hit.collider.gameObject.layer == layerTraps) {
							OnClickTrap(hit.collider.gameObject);
						} else {
							OnReleaseDirectionalArrows();
						}
					}
				} else {
					OnClickOnNothing();
				}
				// When the raycast misses, hit.collider stays null, so the direction point is
				// taken 20 units along the ray instead.
				if (hit.collider != null) {
					OnClickDirection(hit.point, touch.phase);
				} else {
					OnClickDirection(ray.GetPoint(20), touch.phase);
				}
			}
		}
	}
	
	void HandleInput() {
		float hInput = Input.GetAxis("Horizontal") * 2;
	    float vInput = Input.GetAxis("Vertical") * 2;
		Vector3 targetDir = new Vector3(hInput, 0, vInput);
		Vector3 finalDir = mainCamera.transform.TransformDirection(targetDir);
		finalDir.y = 0;
		Vector3 initialPoint = game.player.transform.position;
		Vector3 finalPoint = initialPoint + finalDir;
		if ((initialPoint - finalPoint).magnitude > 0.1f) {
			game.player.MoveTo(finalPoint);
		}
		mouseDown = Input.GetMouseButton(0);
		// With the button up and the state empty, the final else returns at once, so an idle mouse
		// does no raycasts.
		if (mouseState == string.Empty && mouseDown) {
			mouseState = "Began";
		} else if (((mouseState == "Began" || mouseState == "Hold") && mouseDown)) {
			mouseState = "Hold";
		} else if (((mouseState == "Began" || mouseState == "Hold") && !mouseDown)) {
			mouseState = "Ended";
		} else {
			return;	
		}
		if (CheckMouseOnGui(Input.mousePosition)) {
			OnClearHover();
		} else {
			Ray ray = mainCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, 500, rayMask)) {
				if (mouseState == "Began" || mouseState == "Hold") {
					if (hit.collider.gameObject.layer == layerGround) {
						OnClickGround(hit.point);
					} else if (hit.collider.gameObject.layer == layerDirectionalArrows) {
						OnPressDirectionalArrows(hit.point);
					}
					if (mouseState == "Began") {
						if (hit.collider.gameObject.layer == layerNodes) {
							OnClickNode(hit.collider.gameObject);
						}
					} else if (mouseState == "Hold") {
						if (hit.collider.gameObject.layer == layerNodes) {
							OnHoverNode(hit.collider);
						} else {
							OnClearHover();
						}
					}
				} else if (mouseState == "Ended") {
					if (hit.collider.gameObject.layer == layerUnits) {
						OnClickUnit(hit.collider.gameObject);
					} else if (hit.collider.gameObject.layer == layerTraps) {
						OnClickTrap(hit.collider.gameObject);
					} else {
						OnReleaseDirectionalArrows();
					}
				}
			} else {
				OnClickOnNothing();
			}
			if (hit.collider != null) {
				OnClickDirection2(hit.point, mouseState);
			} else {
				OnClickDirection2(ray.GetPoint(20), mouseState);
			}
		}
		// Reset here, after dispatch, so that "Ended" is seen for exactly one frame.
		if (mouseState == "Ended") {
			mouseState = string.Empty;
		}
	}
	
	/// <summary>
	/// Raycasts from the GUI camera against the GUI layer only, up to 100 units. Returns false when
	/// there is no GUI camera.
	/// </summary>
	public bool CheckMouseOnGui (Vector3 screenPoint) {
		if (guiCamera == null) {
			return false;
		}
		Ray ray = guiCamera.ScreenPointToRay(screenPoint);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, 100.0f, layerGui)) {
			return true;
		}
		return false;
	}
}
