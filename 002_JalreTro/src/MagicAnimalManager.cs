/*
 * Looks up per-index appearance data for magic animals and swaps a scene object for another prefab
 * while keeping its place and what it carries. The Get* lookups wrap any non-negative index into
 * their arrays by modulo. Sprout prefabs come from MagicAnimalManagerEntity components on the same
 * GameObject, one per SproutType. ConvertToMagicAnimal and ConvertBackToCharacter follow one
 * sequence: free the source from mounts and snap holders, spawn the new prefab so its ground point
 * lands where the source's was, then move mounted items across trigger by trigger with Remount.
 */
using UnityEngine;
using Sirenix.OdinInspector;
[ExecuteInEditMode]
public class MagicAnimalManager : AdvancedMonoBehaviour {
	/// <summary>
	/// Set in Awake and cleared in OnDestroy through InstanceStart and InstanceStop;
	/// ExecuteInEditMode makes this happen in the editor too.
	/// </summary>
	public static MagicAnimalManager Instance;
	#region Fields
	[SerializeField]
	protected string[] m_CharacterTypes;
	[SerializeField] protected Color[] m_Colors;
	[SerializeField]protected Color[] m_ShadowColors;
	[SerializeField] protected Color[]m_LightingColors;
	[SerializeField] protected Color[] m_SproutColors;
	[SerializeField] protected Color[] m_SproutShadowColors;
	[SerializeField]
	protected Sprite[]m_Logos;
	#endregion
	#region Mono
	protected void Awake(){
		this.InstanceStart(ref Instance);
	}
	protected void OnDestroy(){
		this.InstanceStop (ref Instance);
	}
	/// <summary>
	/// Returns the first entity whose m_Type matches, or null when none matches.
	/// </summary>
	protected MagicAnimalManagerEntity GetEntity(SproutType t){
		MagicAnimalManagerEntity[] entities = GetComponents<MagicAnimalManagerEntity> ();
		foreach (MagicAnimalManagerEntity entity in entities) {
			if (entity.m_Type == t) {
				return entity;
			}
		}
		return null;
	}
	#endregion
	/// <summary>
	/// A negative index means none and yields an empty name; other indices wrap, so index 7 with
	/// five names returns the entry at 2.
	/// </summary>
	public string GetCharacterName(int index){
		if (index < 0) {
			return string.Empty;
		}
		return m_CharacterTypes [index % m_CharacterTypes.Length];
	} 
	public Color GetBodyColor(int index){
		if (index < 0) {
			return Color.white;
		}
		return m_Colors [index % m_Colors.Length];
	}



	public Color GetBodyShadowColor(int index){
		if (index < 0) {
			return Color.white;
		}
		return m_ShadowColors[index % m_ShadowColors.Length];
	}

	public Color GetBodyLightColor(int index){
		if (index < 0) {
			return Color.white;
		}
		return m_LightingColors[index % m_LightingColors.Length];
	}
	/// <summary>
	/// Each call creates a new instance of the chosen prefab, which the caller then owns; a
	/// negative index returns null without creating anything.
	/// </summary>
	public GameObject GetSprout(SproutType type,int index){
		if (index < 0) {
			return null;
		}
		MagicAnimalManagerEntity entity = GetEntity (type);
		return Instantiate (entity.m_Sprouts[index % entity.m_Sprouts.Length]);
	}

	public Color GetSproutColor(int index){
		if (index < 0) {
			return Color.white;
		}
		return m_SproutColors [index % m_SproutColors.Length];
	}
	public Sprite GetLogo(int index){
		if (index < 0) {
			return null;
		}
		return m_Logos [index % m_Logos.Length];
	}
	/// <summary>
	/// Reads from m_SproutShadowColors, with the same wrap rule as the other lookups.
	/// </summary>
	public Color GetSproutLightColor(int index){
		if (index < 0) {
			return Color.white;
		}
		return m_SproutShadowColors [index % m_SproutShadowColors.Length];
	}
	/// <summary>
	/// Spawns the prefab at the origin with no source object, then applies the head magic to every
	/// MagicAnimalCharacter under it.
	/// </summary>
	public DynamicObject CreateMagicAnimal(MagicAnimalMicroSaveData magicParams){
		
		DynamicObject t=ObjectInstanceCreator.StaticCreateObject (PrefabsManager.Instance.GetPrefab(magicParams.NewPrefab), Vector3.zero, Quaternion.identity,1).GetComponent<DynamicObject>();
		t.RunChilds<MagicAnimalCharacter> (ma=>ma.ApplyHeadMagic (magicParams));
		return t;

	}
	/// <summary>
	/// Riders are unmounted and the source is released from any snap holder before the copy spawns.
	/// The ground offsets line up the bottoms: a source at y=5 with a ground offset of -1 has its
	/// ground at y=4, and if the new prefab's offset is -2 it ends at y=6, so its ground is still
	/// at y=4. The same arithmetic is applied to the game position.
	/// </summary>
	public DynamicObject ConvertToMagicAnimal(InteractableObject source,MagicAnimalMicroSaveData magicParams){
		Vector3 pos = source.transform.position;
		Vector3 gamePos = source.GetComponent<DynamicPosition> ().GetGamePosition ();
		source.Run<ObjectBottom> (b=>{
			pos +=b.GetOffset(ObjectBottomType.Ground);
			gamePos +=b.GetOffset(ObjectBottomType.Ground);

		});
		source.Run<Mount> (m => {
			if(m.IsMounted()){
				m.GetTrigger().UnMountForcedAll();
			}
		});
		source.Run<Snapper> (s=>{
			if(s.GetSnapperHolder()!=null){
				s.GetSnapperHolder().ReleaseForced(s);
			}
		});
		GameObject g=ObjectInstanceCreator.StaticCreateObject (PrefabsManager.Instance.GetPrefab(magicParams.NewPrefab), pos, Quaternion.identity,1);
		DynamicObject t=g.GetComponent<DynamicObject>();
		t.RunChilds<ObjectBottom> (b=>{
			pos -=b.GetOffset(ObjectBottomType.Ground);
			gamePos -=b.GetOffset(ObjectBottomType.Ground);
		});
		// Reparenting comes before the positions are set, so the game and world positions are
		// applied under the source's parent.
		g.transform.parent=source.transform.parent;
		g.GetComponent<DynamicPosition> ().SetGamePosition (gamePos);
		g.transform.position=pos;
		// Head magic is applied before remounting, so worn items attach to the decorated animal.
		t.RunChilds<MagicAnimalCharacter> (ma=>ma.ApplyHeadMagic (magicParams));
		this.Remount<HatTrigger> (source, t);
		this.Remount<CharacterLegTrigger> (source, t);
		this.Remount<CharacterFaceTrigger> (source, t);
		this.Remount<CharacterTriggerBody> (source, t);
		this.Remount<CharacterTriggerHand> (source, t);
		this.Remount<CharacterNeckleTrigger> (source, t);
		// Held snap items are released only after the mounted items have moved to the new object.
		source.RunChildsObjectScope<SnapperHolder> (s=>{
			s.ReleaseForced();
		});
		t.Run<BehaviourModelBase> (b=>{
			b.CreatePlacementModel("PostDrag",string.Empty,null);
		});
		return t;

	}
	/// <summary>
	/// For each T trigger on source, this takes what it holds, force-unmounts it, and mounts that
	/// item on every T trigger of destination. Empty triggers pass nothing on.
	/// </summary>
	protected void Remount<T>(InteractableObject source,InteractableObject destination) where T : CharacterTrigger{
		source.RunChildsObjectScope<T> (t1=>{
			Mount m=t1.GetMounted ();
			t1.UnMountForcedAll ();
			destination.RunChildsObjectScope<T> (t2=>{
				if(m!=null){
					t2.FastMount(m);
				}
				
			});
		});
	}
	/// <summary>
	/// Performs the same swap as ConvertToMagicAnimal, but toward the prefab stored in the source's
	/// OldPrefab and without head magic. Afterwards the scale is set to 1 and the stored clothes
	/// are reapplied.
	/// </summary>
	public DynamicObject ConvertBackToCharacter(MagicAnimalCharacter source){
		source.Run<Mount> (m => {
			if(m.IsMounted()){
				m.GetTrigger().UnMountForcedAll();
			}
		});
		source.Run<Snapper> (s=>{
			if(s.GetSnapperHolder()!=null){
				s.GetSnapperHolder().ReleaseForced(s);
			}
		});
		Vector3 pos = source.transform.position;
		Vector3 gamePos = source.GetComponent<DynamicPosition> ().GetGamePosition ();
		source.Run<ObjectBottom> (b=>{
			pos +=b.GetOffset(ObjectBottomType.Ground);
			gamePos +=b.GetOffset(ObjectBottomType.Ground);
		});
		Debug.Log (source.GetData().OldPrefab);
		GameObject g=ObjectInstanceCreator.StaticCreateObject (PrefabsManager.Instance.GetPrefab(source.GetData().OldPrefab), pos, Quaternion.identity,1);
		DynamicObject t=g.GetComponent<DynamicObject>();
		t.RunChilds<ObjectBottom> (b=>{
			pos -=b.GetOffset(ObjectBottomType.Ground);
			gamePos -=b.GetOffset(ObjectBottomType.Ground);
		});
		g.transform.parent=source.transform.parent;
		g.GetComponent<DynamicPosition> ().SetGamePosition (gamePos);
		g.transform.position=pos;
		this.Remount<HatTrigger> (source, t);
		this.Remount<CharacterLegTrigger> (source, t);
		this.Remount<CharacterFaceTrigger> (source, t);
		this.Remount<CharacterTriggerBody> (source, t);
		this.Remount<CharacterTriggerHand> (source, t);
		this.Remount<CharacterNeckleTrigger> (source, t);
		t.Run<BehaviourModelBase> (b=>{
			b.CreatePlacementModel("PostDrag",string.Empty,null);
		});
		t.Run<DynamicScaler> (s=>{
			s.SetScale(1,0.1f);
		});
		// A negative Clothes value means none were saved, so the new object's default outfit is
		// left alone.
		if( source.GetData ().Clothes>=0){
			t.RunChildsObjectScope<CharacterClothes>(c=>{
				c.ApplyClothes(source.GetData().Clothes,false);
			});
		}
		return t;

	}
}
