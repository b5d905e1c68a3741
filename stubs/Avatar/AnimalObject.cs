// Stand-in for the avatar system's AnimalObject: the animal avatar (species, colours, eyes, pattern,
// accessories per attach point) with its Animation, built from blank placeholders.
using UnityEngine;

/// <summary>
/// The avatar component. On waking it makes what it lacks: an "OffsetBase" child (offsetBase, the
/// model root the player turns), under it a "Body" placeholder with a renderer and one child per
/// attach point (Head, Back, Feet, Hands). GetAnimation gives the Animation on its GameObject (one
/// is added when there is none, so an Animation the scene adds itself is the one used). Attaching
/// an accessory puts a child GameObject with an AnimalAttachedAccessory and a placeholder renderer
/// under its attach point, replacing what was there. State lives in the scene tree and plain
/// fields, so a clone made with Instantiate wears the same things.
/// </summary>
public class AnimalObject : MonoBehaviour
{
	#region Fields
	public const string COLOR_PROPERTY_MAIN = "_Color";
	public const string COLOR_PROPERTY_SECONDARY = "_SecondaryColor";
	public const string COLOR_PROPERTY_PATTERN = "_PatternColor";
	public const string COLOR_PROPERTY_EYE = "_EyeColor";

	private const string OFFSET_BASE_NAME = "OffsetBase";
	private const string BODY_NAME = "Body";

	/// <summary>
	/// The model root under the avatar; the player turns it to face left or right.
	/// </summary>
	public Transform offsetBase;

	private AnimalSpeciesDef m_speciesDef;
	private Color m_mainColor = Color.white;
	private Color m_secondaryColor = Color.white;
	private Color m_patternColor = Color.white;
	private Color m_eyeColor = Color.white;
	private int m_patternIndex = 0;
	private int m_eyeIndex = 0;
	#endregion

	#region Properties
	public AnimalSpeciesDef speciesDef
	{
		get { return m_speciesDef; }
	}

	public int patternIndex
	{
		get { return m_patternIndex; }
	}

	public int eyeIndex
	{
		get { return m_eyeIndex; }
	}
	#endregion

	#region Unity
	private void Awake()
	{
		Build();
	}
	#endregion

	#region Build
	/// <summary>
	/// Makes the offset base, body and attach points that are missing.
	/// </summary>
	private void Build()
	{
		if (offsetBase == null)
		{
			offsetBase = FindChild(transform, OFFSET_BASE_NAME);
			if (offsetBase == null)
			{
				offsetBase = NewChild(transform, OFFSET_BASE_NAME).transform;
			}
		}

		if (FindChild(offsetBase, BODY_NAME) == null)
		{
			GameObject _body = NewChild(offsetBase, BODY_NAME);
			_body.AddComponent<MeshRenderer>();
		}

		GetAttachPoint(AnimalAccessoryAttachPoint.Head);
		GetAttachPoint(AnimalAccessoryAttachPoint.Back);
		GetAttachPoint(AnimalAccessoryAttachPoint.Feet);
		GetAttachPoint(AnimalAccessoryAttachPoint.Hands);
	}

	private static Transform FindChild(Transform InParent, string InName)
	{
		for (int i = 0; i < InParent.childCount; i++)
		{
			Transform _child = InParent.GetChild(i);
			if (_child.name == InName)
			{
				return _child;
			}
		}
		return null;
	}

	private GameObject NewChild(Transform InParent, string InName)
	{
		GameObject _child = new GameObject(InName);
		_child.layer = gameObject.layer;
		_child.transform.parent = InParent;
		_child.transform.localPosition = Vector3.zero;
		_child.transform.localRotation = Quaternion.identity;
		_child.transform.localScale = Vector3.one;
		return _child;
	}

	/// <summary>
	/// The transform accessories of this attach point hang under (made when missing).
	/// </summary>
	public Transform GetAttachPoint(AnimalAccessoryAttachPoint InAttachPoint)
	{
		if (offsetBase == null)
		{
			Build();
		}
		string _name = InAttachPoint.ToString();
		Transform _point = FindChild(offsetBase, _name);
		if (_point == null)
		{
			_point = NewChild(offsetBase, _name).transform;
		}
		return _point;
	}
	#endregion

	#region Species and body
	/// <summary>
	/// The Animation on the avatar's GameObject (added, without clips, when there is none).
	/// </summary>
	public Animation GetAnimation()
	{
		Animation _animation = GetComponent<Animation>();
		if (_animation == null)
		{
			_animation = gameObject.AddComponent<Animation>();
		}
		return _animation;
	}

	/// <summary>
	/// Turns the avatar into the species with this id. An id with no def gets a blank def of that
	/// id (the placeholder model stays the same either way).
	/// </summary>
	public void SetSpeciesWithID(string InSpeciesID)
	{
		AnimalSpeciesDef _def = AnimalSpeciesDef.FindByID(InSpeciesID);
		if (_def == null)
		{
			_def = ScriptableObject.CreateInstance<AnimalSpeciesDef>();
			_def.defID = InSpeciesID;
			_def.defName = InSpeciesID;
		}
		m_speciesDef = _def;

		// Reapply the colours to the (new) body.
		GameObject _body = GetBody();
		ApplyColor(_body, COLOR_PROPERTY_MAIN, m_mainColor);
		ApplyColor(_body, COLOR_PROPERTY_SECONDARY, m_secondaryColor);
		ApplyColor(_body, COLOR_PROPERTY_PATTERN, m_patternColor);
		ApplyColor(_body, COLOR_PROPERTY_EYE, m_eyeColor);
	}

	/// <summary>
	/// Sets body colour slot 0 (main), 1 (secondary) or 2 (pattern).
	/// </summary>
	public void SetBodyColor(int InSlot, Color InColor)
	{
		string _property;
		if (InSlot == 0)
		{
			m_mainColor = InColor;
			_property = COLOR_PROPERTY_MAIN;
		}
		else if (InSlot == 1)
		{
			m_secondaryColor = InColor;
			_property = COLOR_PROPERTY_SECONDARY;
		}
		else if (InSlot == 2)
		{
			m_patternColor = InColor;
			_property = COLOR_PROPERTY_PATTERN;
		}
		else
		{
			Debug.LogWarning("AnimalObject: no body colour slot " + InSlot);
			return;
		}
		ApplyColor(GetBody(), _property, InColor);
	}

	public Color GetBodyColor(int InSlot)
	{
		if (InSlot == 1)
		{
			return m_secondaryColor;
		}
		if (InSlot == 2)
		{
			return m_patternColor;
		}
		return m_mainColor;
	}

	public void SetEyeColor(Color InColor)
	{
		m_eyeColor = InColor;
		ApplyColor(GetBody(), COLOR_PROPERTY_EYE, InColor);
	}

	public void SetPatternWithIndex(int InIndex)
	{
		m_patternIndex = InIndex;
	}

	public void SetEyeWithIndex(int InIndex)
	{
		m_eyeIndex = InIndex;
	}

	/// <summary>
	/// The body placeholder (the avatar is built first if it has not woken yet).
	/// </summary>
	private GameObject GetBody()
	{
		if (offsetBase == null)
		{
			Build();
		}
		Transform _body = FindChild(offsetBase, BODY_NAME);
		return _body != null ? _body.gameObject : null;
	}

	/// <summary>
	/// Puts a colour on the material of the object's renderer, if it has one.
	/// </summary>
	internal static void ApplyColor(GameObject InObject, string InProperty, Color InColor)
	{
		if (InObject == null)
		{
			return;
		}
		Renderer _renderer = InObject.GetComponent<Renderer>();
		if (_renderer != null && _renderer.material != null)
		{
			_renderer.material.SetColor(InProperty, InColor);
		}
	}
	#endregion

	#region Accessories
	/// <summary>
	/// Puts on the accessory with this def id at its attach point, taking off what was there. An id
	/// with no def logs an error and changes nothing.
	/// </summary>
	public void AttachAccessoryWithID(string InDefID)
	{
		AnimalAccessoryDef _def = AnimalAccessoryDef.FindByID(InDefID);
		if (_def == null)
		{
			Debug.LogError("AnimalObject: no accessory def with id " + InDefID);
			return;
		}
		if (_def.attachPoint == AnimalAccessoryAttachPoint.All)
		{
			Debug.LogError("AnimalObject: accessory " + _def.defName + " has no single attach point");
			return;
		}

		ClearAccessories(_def.attachPoint);

		GameObject _accessoryObject = NewChild(GetAttachPoint(_def.attachPoint), "Accessory " + _def.defName);
		_accessoryObject.AddComponent<MeshRenderer>();
		AnimalAttachedAccessory _accessory = _accessoryObject.AddComponent<AnimalAttachedAccessory>();
		_accessory.accDef = _def;
	}

	/// <summary>
	/// The accessory worn at the attach point, or null when there is none.
	/// </summary>
	public AnimalAttachedAccessory GetAttachedAccessoryOnAttachPoint(AnimalAccessoryAttachPoint InAttachPoint)
	{
		if (InAttachPoint == AnimalAccessoryAttachPoint.All)
		{
			return null;
		}
		Transform _point = GetAttachPoint(InAttachPoint);
		for (int i = 0; i < _point.childCount; i++)
		{
			AnimalAttachedAccessory _accessory = _point.GetChild(i).GetComponent<AnimalAttachedAccessory>();
			if (_accessory != null && !_accessory.IsDetached)
			{
				return _accessory;
			}
		}
		return null;
	}

	/// <summary>
	/// Takes off the accessory at the attach point, or every accessory for All.
	/// </summary>
	public void ClearAccessories(AnimalAccessoryAttachPoint InAttachPoint)
	{
		if (InAttachPoint == AnimalAccessoryAttachPoint.All)
		{
			ClearAccessories(AnimalAccessoryAttachPoint.Head);
			ClearAccessories(AnimalAccessoryAttachPoint.Back);
			ClearAccessories(AnimalAccessoryAttachPoint.Feet);
			ClearAccessories(AnimalAccessoryAttachPoint.Hands);
			return;
		}

		Transform _point = GetAttachPoint(InAttachPoint);
		for (int i = 0; i < _point.childCount; i++)
		{
			AnimalAttachedAccessory _accessory = _point.GetChild(i).GetComponent<AnimalAttachedAccessory>();
			if (_accessory != null && !_accessory.IsDetached)
			{
				// Destroy happens at the end of the frame, so mark and hide it now.
				_accessory.Detach();
				_accessory.gameObject.SetActive(false);
				Destroy(_accessory.gameObject);
			}
		}
	}
	#endregion
}
