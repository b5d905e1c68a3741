/*
 * Drives a camera rig each frame from the local state in Core.StatManager, easing it toward a menu
 * or gameplay pose and swapping the player model's shader to suit. Initialize applies the menu
 * shader and moves an unassigned state to MENU. Heartbeat handles each transition state by moving
 * the camera once and then advancing to GAMEPLAY or MENU. In MENU it eases toward one of three
 * cached positions chosen by the clothing attach point on show, and a mouse drag changes m_euler.
 * Every frame the player's rotation is eased toward m_euler, which gameplay resets to zero.
 */
using System;
using UnityEngine;

public class Actor_Camera_Parent : Actor
{
	/// <summary>
	/// UNASSIGNED is the default for m_shaderQuality, so the first MenuShader call always differs
	/// from the target and triggers a switch.
	/// </summary>
	private enum EShader
	{
		UNASSIGNED,
		HQ,
		MQ,
		LQ,
		NONE
	}

	public Vector3 m_menuCameraPosition = new Vector3(0,0,0);
	public Vector3 m_gameCameraPosition = new Vector3(0,4.0f,-10);

	public Shader m_shaderHQ;
	public Shader m_shaderMQ;
	public Shader m_shaderLQ;
	public Shader m_shaderNone;

	public Vector3	m_menuHeadCameraPosition = new Vector3(0,0,0);
	public Vector3	m_menuFeetCameraPosition = new Vector3(0,0,0);



	/// <summary>
	/// Target rotation for the player, not the camera: menu dragging changes its y and gameplay
	/// zeroes it.
	/// </summary>
	private Vector3 m_euler = new Vector3(0, 270, 0);
	/// <summary>
	/// Scales every lerp factor; at a smoothDeltaTime of 0.016 the factor is 0.048, so each frame
	/// closes about 5% of the remaining gap.
	/// </summary>
	private float m_transSpeed = 3.0f;

	public Transform m_introCameraTransform;

	float m_transTimer = 0;
	float m_transTime = 1.0f;

	bool m_enabledPlayerRotation = false;
	Vector2 m_fingerPosition0;

	/// <summary>
	/// Each menu position is worked out once, the first time its clothing location is shown, so
	/// later moves of the intro transform or edits to the offsets are not picked up.
	/// </summary>
	bool m_headCameraPositionSet = false;
	Vector3 m_headCameraPosition;

	bool m_feetCameraPositionSet = false;
	Vector3 m_feetCameraPosition;

	bool m_regularCameraPositionSet = false;
	Vector3 m_regularCameraPosition;

	Actor_Camera_Parent.EShader m_shaderQuality;


	public override void Initialize()
	{

		base.Initialize(); //Call base method first

		//Call own functions
		MenuShader();

		//Set next state
		if(Core.StatManager.LocalStateManager == StatManager.ELocalStateManager.UNASSIGNED)
		{
			// Only an unassigned state is replaced, so a state already set elsewhere survives
			// initialization.
			SetNextState(StatManager.ELocalStateManager.MENU);
		}
	}

	private void MenuShader()
	{
		if(Core.LowQuality == true)
		{
			if(m_shaderQuality != Actor_Camera_Parent.EShader.NONE)
			{
				m_shaderQuality = Actor_Camera_Parent.EShader.NONE;
				SwitchShader(m_shaderNone);
			}
		}else{
			if(m_shaderQuality != Actor_Camera_Parent.EShader.MQ)
			{
				m_shaderQuality = Actor_Camera_Parent.EShader.MQ;
				SwitchShader(m_shaderMQ);
			}
		}
	}
	/// <summary>
	/// Gameplay uses m_shaderNone whatever the quality setting.
	/// </summary>
	private void GameplayShader()
	{
		if(m_shaderQuality != Actor_Camera_Parent.EShader.NONE)
		{
			m_shaderQuality = Actor_Camera_Parent.EShader.NONE;
			SwitchShader(m_shaderNone);
		}
	}

	public override void Heartbeat () {

		base.Heartbeat();

		StatManager.ELocalStateManager statState = Core.StatManager.LocalStateManager;
		
		//Do translation moves first:
		if(statState == StatManager.ELocalStateManager.TRANS_TO_GAMEPLAY)
		{
			// Moves only one frame before the state becomes GAMEPLAY; the GAMEPLAY branch then
			// carries on the easing.
			MoveCameras(m_gameCameraPosition, SharedData.Identity, false);

			SetNextState(StatManager.ELocalStateManager.GAMEPLAY);
			
			HandleGameCameraRotation();

			Core.GameManager.ObjectManager.Player.StartGame();
		}
		else if(statState == StatManager.ELocalStateManager.TRANS_TO_MENU)
		{
			// Unlike the MENU branch, the offset is added in world axes rather than along the
			// intro transform's axes.
			MoveCameras(m_introCameraTransform.position + m_menuCameraPosition,m_introCameraTransform.rotation,true);

			SetNextState(StatManager.ELocalStateManager.MENU);
			
		}else if(statState == StatManager.ELocalStateManager.GAMEPLAY){
			MoveCameras(m_gameCameraPosition, SharedData.Identity, false);
			ResetTimer();

			HandleGameCameraRotation();

			Core.GameManager.ObjectManager.Player.StartGame();

		}else if(statState == StatManager.ELocalStateManager.MENU){
			if(!SharedData.AudioIsPlaying("Music Menu"))
				Core.GameManager.ObjectManager.Player.MusicMenu();

			Vector3 cameraPos = m_introCameraTransform.position;
			//Move it into position based on clothing!

			if(Core.GameManager.ObjectManager.Menu.CurrentClothingLocation == AnimalAccessoryAttachPoint.Head)
			{
				if(m_headCameraPositionSet == false)
				{
					// Offsets follow the intro transform's own axes, with x taken along left: an
					// offset of (1, 2, -3) puts the camera 1 unit left, 2 up and 3 back.
					cameraPos += (m_introCameraTransform.TransformDirection(Vector3.forward)) * (m_menuHeadCameraPosition.z);
					cameraPos += (m_introCameraTransform.TransformDirection(Vector3.up)) * (m_menuHeadCameraPosition.y);
					cameraPos += (m_introCameraTransform.TransformDirection(Vector3.left)) * (m_menuHeadCameraPosition.x);
					
					m_headCameraPosition = cameraPos;
					m_headCameraPositionSet = true;
				}
				MoveCameras(m_headCameraPosition, m_introCameraTransform.rotation, true);
				
			}else if(Core.GameManager.ObjectManager.Menu.CurrentClothingLocation == AnimalAccessoryAttachPoint.Feet){
				
				if(m_feetCameraPositionSet == false)
				{
					cameraPos += (m_introCameraTransform.TransformDirection(Vector3.forward)) * (m_menuFeetCameraPosition.z);
					cameraPos += (m_introCameraTransform.TransformDirection(Vector3.up)) * (m_menuFeetCameraPosition.y);
					cameraPos += (m_introCameraTransform.TransformDirection(Vector3.left)) * (m_menuFeetCameraPosition.x);
					
					m_feetCameraPosition = cameraPos;
					m_feetCameraPositionSet = true;
				}
				MoveCameras(m_feetCameraPosition, m_introCameraTransform.rotation, true);
				
			}else{
				
				if(m_regularCameraPositionSet == false)
				{
					//NORMAL INTRO CAMERAP POISTION!!!
					cameraPos += (m_introCameraTransform.TransformDirection(Vector3.forward)) * (m_menuCameraPosition.z);
					cameraPos += (m_introCameraTransform.TransformDirection(Vector3.up)) * (m_menuCameraPosition.y);
					cameraPos += (m_introCameraTransform.TransformDirection(Vector3.left)) * (m_menuCameraPosition.x);
					
					m_regularCameraPosition = cameraPos;
					m_regularCameraPositionSet = true;
				}
				MoveCameras(m_regularCameraPosition, m_introCameraTransform.rotation, true);
			}
	
			HandleMenuCameraRotation();
			
			ResetTimer();
		}

		// Both menu states get the menu shader; every other state, including TRANS_TO_GAMEPLAY,
		// gets the gameplay shader.
		if(statState == StatManager.ELocalStateManager.MENU ||
		   statState == StatManager.ELocalStateManager.TRANS_TO_MENU)
		{
			MenuShader();
		}else{
			GameplayShader();
		}

		// Runs in every state, so the player keeps easing toward m_euler after a drag ends.
		Quaternion quat = Quaternion.Euler(m_euler);
		Quaternion nQuat = Core.GameManager.ObjectManager.Player.transform.rotation;
		nQuat = Quaternion.Lerp(nQuat,quat,Time.smoothDeltaTime*m_transSpeed);
		Core.GameManager.ObjectManager.Player.transform.rotation = nQuat;

	}
	
	private void SwitchShader(Shader InShader)
	{
		// Only renderers whose material uses one of the four known shaders are changed;
		// sharedMaterial edits the material asset, so every renderer sharing it changes too.
		Renderer[] rends = Core.GameManager.ObjectManager.Player.gameObject.GetComponentsInChildren<Renderer>();
		for(int i = 0; i < rends.Length; ++i)
		{
			bool hq = rends[i].sharedMaterial.shader.Equals(m_shaderHQ);
			bool mq = rends[i].sharedMaterial.shader.Equals(m_shaderMQ);
			bool lq = rends[i].sharedMaterial.shader.Equals(m_shaderLQ);
			bool none = rends[i].sharedMaterial.shader.Equals(m_shaderNone);
			if(hq == true || mq == true || lq == true || none == true)
			{
				if(rends[i].sharedMaterial.shader != InShader)
				{
					rends[i].sharedMaterial.shader = InShader;
				}
			}
		}
		
		Debug.LogWarning("SwitchingShader");
	}
	
	//Touch kangaroo
	public void TouchKangaroo()
	{
		//Start peeking back and forth!
		//Peekback is released by release of click!
		m_enabledPlayerRotation = true;
		// Starting point for the first drag delta.
		m_fingerPosition0 = Input.mousePosition;
		m_touchTimer = 0; ;
	}

	float m_touchTimer = 0.0f;
	
	/// <summary>
	/// A release within 0.2 s of TouchKangaroo counts as a tap and plays the touched animation; a
	/// longer hold is treated as a drag.
	/// </summary>
	void HandleMenuCameraRotation()
	{
		if(Input.GetMouseButtonUp(0))
		{
			if(m_enabledPlayerRotation == true && m_touchTimer < 0.2f)
			{
				Core.GameManager.ObjectManager.Player.PlayAnimTouched();
			}

			m_enabledPlayerRotation = false;
			Core.GameManager.ObjectManager.Player.Rotate = false;
		}
		
		if(m_enabledPlayerRotation == true)
		{
			m_touchTimer += Time.smoothDeltaTime;

			if(Input.GetMouseButton(0) == true)
			{
				Vector2 pos1 = Input.mousePosition;
				Vector2 delta = pos1 - m_fingerPosition0;
				
				// Example: a 20 px move with smoothDeltaTime 0.016 and mult -15 changes the yaw by
				// -4.8 degrees.
				float pAbs = Mathf.Abs(delta.x);
				//Rotate camera... With acceleration!!
				float mult = -15.0f;//Amplification of rotation amount...
				// Yaw change is proportional to finger travel this frame.
				m_euler.y += delta.x * Time.smoothDeltaTime * mult;
				m_fingerPosition0 = Input.mousePosition;
				
				
				// Only moves of more than 10 px in one frame set Rotate on the player.
				if(pAbs > 10)
				{
					Core.GameManager.ObjectManager.Player.Rotate = true;
				}
			}else{
				// Covers the button being up without a release event in this frame.
				m_enabledPlayerRotation = false;
				Core.GameManager.ObjectManager.Player.Rotate = false;
			}
		}
	}
	

	private void MoveCameras(Vector3 InPosition, Quaternion InRotation, bool IsMenu)
	{
		//If changes have been made, update it
		float dist = Vector3.Distance(gameObject.transform.localPosition, InPosition);
		// Within 0.01 of the target, rotation stops easing as well, even if it has not reached its
		// goal.
		if(dist > 0.01f)
		{
			gameObject.transform.localPosition = Vector3.Lerp (gameObject.transform.localPosition ,InPosition,Time.smoothDeltaTime* m_transSpeed);
			
			Quaternion rot = InRotation;
			if(IsMenu == true)
			{
				Vector3 euler = InRotation.eulerAngles;
				// Menu poses face 180 degrees in yaw from the intro transform's rotation.
				euler.y += 180;
				rot = Quaternion.Euler(euler);
			}

			gameObject.transform.localRotation = Quaternion.Lerp (gameObject.transform.localRotation ,rot,Time.smoothDeltaTime * m_transSpeed);
		}
	}
	
	void HandleGameCameraRotation()
	{
		// Zeroing the target eases the player back to yaw 0 through the lerp at the end of
		// Heartbeat.
		m_euler = Vector3.zero;
	}
	private void ResetTimer()
	{
		if(m_transTimer != m_transTime)
			m_transTimer = m_transTime;
	}
	/// <summary>
	/// The new state is read on the next Heartbeat.
	/// </summary>
	private void SetNextState(StatManager.ELocalStateManager InState)
	{
		Core.StatManager.SetState(InState);
	}
}
