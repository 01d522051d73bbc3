/*
 * Mixes magic ingredients into a glass and keeps the liquid's colour, logo and ingredient stack in
 * step with what is snapped. Each snapped ingredient passes through SnapSilent: it replaces any
 * earlier ingredient of the same type, updates a MagicLiquidParameters record and pushes that
 * record to m_GlassHolder. It then restacks the remaining ingredients in depth. Colour changes are
 * not applied at once; a coroutine eases the private material copies towards target colours.
 * GetState and ApplyState store the parameters as JSON together with their runtime type name, so
 * the same subclass can be rebuilt on load.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MagicGlassSH : WaterSnapperHolder {
	/// <summary>
	/// Asset materials; Init replaces them with per-glass copies before any colour is written.
	/// </summary>
	[SerializeField] protected Material m_MaterialD;
	[SerializeField] protected Material m_MaterialD2;
	[SerializeField] protected Material m_MaterialL;
	[SerializeField] protected MagicPotSnapperHolder m_GlassHolder;

	[SerializeField] protected float m_IniZet;
	[SerializeField] protected float m_StepZet;

	[SerializeField] protected Animation m_Animation;
	[SerializeField] protected ParticleSystem m_ParticlesSplash;
	[SerializeField] protected ParticleSystem m_ParticleSteam;
	[SerializeField] protected ParticleSystem m_ParticleStars;
	[SerializeField] protected SpriteRenderer[] m_LogoMesh;
	[SerializeField] protected MeshRenderer[] m_MaterialDMeshes;
	[SerializeField] protected MeshRenderer[] m_MaterialD2Meshes;
	[SerializeField] protected MeshRenderer[] m_MaterialLMeshes;

	/// <summary>
	/// Maps a snapper's hash code to the counter value it was snapped at; the relative order of
	/// these values decides each ingredient's depth.
	/// </summary>
	protected Dictionary<int, int> m_SnapTimes = new Dictionary<int, int>();
	protected Color m_MainColor;
	protected Color m_MainColorTarget;
	protected Color m_LightColor;
	protected Color m_LightColorTarget;
	protected MagicLiquidParameters m_LiquidParameters;

	protected int m_Count = 0;

	/// <summary>
	/// Copies the materials before base.Init, so colour writes from PassColors change only this
	/// glass's meshes and not the asset material that other objects use.
	/// </summary>
	protected override void Init(){
		CreateMaterialInstances();
		base.Init();
		ResetLiquidParameters();
	}

	private void CreateMaterialInstances() {
		m_MaterialD = new Material(m_MaterialD);
		m_MaterialD2 = new Material(m_MaterialD2);
		m_MaterialL = new Material(m_MaterialL);
		foreach (var mesh in m_MaterialDMeshes){
			mesh.sharedMaterial = m_MaterialD;
		}
		foreach (var mesh in m_MaterialLMeshes){
			mesh.sharedMaterial = m_MaterialL;
		}
		foreach (var mesh in m_MaterialD2Meshes){
			mesh.sharedMaterial = m_MaterialD2;
		}
	}

	protected void ResetLiquidParameters(){
		m_LiquidParameters = new MagicLiquidParameters();
		m_GlassHolder.SaveLiquidParameters(m_LiquidParameters);
	}

	/// <summary>
	/// Accepts only snappers whose tag is in the snap tag list of the parameters.
	/// </summary>
	protected override bool CanSnapOnlyObjectTest(Snapper snapper) {
		return Parameters().m_SnapTags.Contains(snapper.tag);
	}
	
	public override void ActionDown(Vector3 mousePosition, int index){
		base.ActionDown(mousePosition, index);
		// The press animation runs only when nothing is playing, so it never cuts off the Glass1
		// snap animation.
		if(!m_Animation.isPlaying){
			m_Animation.Play("Glass1_Press");
		}
	}

	public override void Snap(Snapper snapper){
		base.Snap(snapper);
		// Stopping first makes Glass1 restart from its beginning even while the press animation is
		// running.
		m_Animation.Stop();
		m_Animation.Play("Glass1");
		m_ParticleSteam.Play();
		m_ParticlesSplash.Play();
		m_ParticleStars.Play();
		SoundManager.Instance.CreateAudio(ForestSounds.Floor2.GlassMagic, 0.3f, false, transform);
		HintsManager.Instance.FinalizeKey("MagicAnimalIngradient");
	}

	protected override void SnapSilent(Snapper snapper){
		base.SnapSilent(snapper);
		var magicIngredient = snapper.GetComponent<MagicIngradient>();
		var type = magicIngredient.GetMagicType();
		var value = magicIngredient.GetMagicValue();
		// Color and Type ingredients are consumed: their physics bodies are disabled under this
		// glass's hash key, and the parent is shrunk and destroyed instead of staying in the
		// glass.
		if (type == MagicIngradientType.Color || type == MagicIngradientType.Type) {
			snapper.RunChilds((PhysicsBody b) => {
				b.EnableBy(false, GetHashCode().ToString());
			});
			snapper.GetParentObject().Run((BehaviourModelBase b) => {
				b.UnLockForced();
				var parameters = new StandardMoveShrinkDestroyPlacementModelParams(snapper.GetParentObject().transform.parent, Vector3.zero, Vector3.zero, () => m_SnapTimes.Remove(snapper.GetHashCode()));
				b.CreatePlacementModel("ShrinkDestroy", string.Empty, parameters);
			});
		}
		// Keeps at most one ingredient of each type: any older snapped ingredient with the same
		// type is removed from the timing map and destroyed at once.
		foreach (var snap in this.GetSnappedSnappers()) {
			if (snap != null && type == snap.GetComponent<MagicIngradient>().GetMagicType() && snap != snapper) {
				m_SnapTimes.Remove(snap.GetHashCode());
				DestroyImmediate(snap.gameObject);
			}
		}
		if (type == MagicIngradientType.Color) {
			m_MainColorTarget = MagicAnimalManager.Instance.GetBodyColor(value);
			m_LightColorTarget = MagicAnimalManager.Instance.GetBodyLightColor(value);
			m_GlassHolder.SetLiquidColor(m_MainColorTarget);
			StartTowardsColorIfNeeded();
		}
		// Records the value in the parameters and pushes them to the holder, so the holder always
		// mirrors the latest mix.
		m_LiquidParameters.Set(type, value);
		m_GlassHolder.SaveLiquidParameters(m_LiquidParameters);
		m_GlassHolder.RefreshSnaped();

		// Restacks the ingredients in depth. Each one's order is the number of recorded times
		// smaller than its own. Example: times 0, 2 and 3 give orders 0, 1 and 2, so z becomes
		// m_IniZet, m_IniZet + m_StepZet and m_IniZet + 2 * m_StepZet.
		m_SnapTimes[snapper.GetHashCode()] = m_Count;
		m_Count++;
		foreach (var snap in GetSnappedSnappers()) {
			if (snap != null) {
				var t = snap.GetParentObject().transform.parent;
				int order = 0;
				var time = m_SnapTimes[snap.GetHashCode()];
				foreach (var item in m_SnapTimes.Values) {
					if (time > item) {
						order++;
					}
				}
				var zet = m_IniZet + order * m_StepZet;
				Vector3 newPos = t.localPosition.SetZ(zet);
				t.localPosition = newPos;

				// Writes the new z into the stored snap position as well, so the holder's own
				// placement agrees with the restacked transform.
				var index = m_SnapTransforms.IndexOf(t);
				m_Positions[index].z = newPos.z;
			}
		}

		var logo = MagicAnimalManager.Instance.GetLogo(m_LiquidParameters.Type);
		foreach (var item in m_LogoMesh) {
			item.sprite = logo;
		}
	}

    public override void Release(Snapper snapper) {
        base.Release(snapper);
        m_SnapTimes.Remove(snapper.GetHashCode());
        var magicIngredient = snapper.GetComponent<MagicIngradient>();
        var type  = magicIngredient.GetMagicType();
        // Only regular ingredient types are cleared, by setting -1. Values from Color and Type
        // ingredients stay in the liquid after release.
        if (type != MagicIngradientType.Color && type != MagicIngradientType.Type) {
            m_LiquidParameters.Set(type, -1);
        }
        m_GlassHolder.SaveLiquidParameters(m_LiquidParameters);
        m_GlassHolder.RefreshSnaped();
    }

	/// <summary>
	/// Jumps straight to the target colours, so a glass that is re-enabled shows its final colour
	/// without replaying the fade.
	/// </summary>
	protected void OnEnable () {
		m_MainColor = m_MainColorTarget;
		m_LightColor = m_LightColorTarget;
		PassColors();
	}

	protected void StartTowardsColorIfNeeded(){
		// Stops any fade that is still running (and every other coroutine on this component), so
		// only one fade ever drives the colours.
		StopAllCoroutines();
		if(m_MainColor!=m_MainColorTarget || m_LightColor!=m_LightColorTarget){
			StartCoroutine(Color_Method());
		}
	}
	
	/// <summary>
	/// After a 0.5 s pause, each frame closes 5% of the remaining main colour gap and 1% of the
	/// light colour gap. Example: a channel gap of 1.0 becomes 0.95, then 0.9025. The loop ends
	/// when Unity's Color equality, which allows a small tolerance, reports a match.
	/// </summary>
	protected IEnumerator Color_Method(){
		yield return new WaitForSeconds(0.5f);
		while(m_MainColor!=m_MainColorTarget || m_LightColor!=m_LightColorTarget){
			m_MainColor = Color.Lerp(m_MainColor, m_MainColorTarget, 0.05f);
			m_LightColor = Color.Lerp(m_LightColor, m_LightColorTarget, 0.01f);
			PassColors();
			yield return null;
		}
	}
	
	/// <summary>
	/// D gets the main colour as it is, and D2 gets the same colour at alpha 0.4. L gets the light
	/// colour at alpha 0.4 with RGB scaled by 1.4; for example, 0.5 becomes 0.7.
	/// </summary>
	protected void PassColors(){
		var color = m_MainColor;
		m_MaterialD.color = color;
		color.a = 0.4f;
		m_MaterialD2.color = color;
		var lColor = m_LightColor;
		lColor.a = 0.4f;
		lColor.r *= 1.4f;
		lColor.g *= 1.4f;
		lColor.b *= 1.4f;
		m_MaterialL.color = lColor;
	}

    public override void ResetState() {
        base.ResetState();
        ResetLiquidParameters();
        m_SnapTimes.Clear();
    }

    #region SAVE LOAD
    /// <summary>
    /// Reassigns snap times in enumeration order, because hash codes from before the load no longer
    /// match. The loaded ingredients are therefore stacked in the order they are listed.
    /// </summary>
    public override void PostLoad() {
        m_SnapTimes.Clear();
        foreach (var snap in GetSnappedSnappers()) {
            if (snap != null) {
                m_SnapTimes[snap.GetHashCode()] = m_Count;
                m_Count++;
            }
        }
        base.PostLoad();
    }

    public override StateMicroSaveData GetState() {
        var data = new LiquidContainerMicroSaveData();
        // Empty strings mark a glass with no parameters; ApplyState ignores such data.
        data.LiquidParameters = string.Empty;
        data.LiquidParametersType = string.Empty;

        if (m_LiquidParameters != null) {
            // The runtime type name is saved so that ApplyState can deserialize into the same
            // class through Type.GetType.
            data.LiquidParametersType = m_LiquidParameters.GetType().ToString();
            data.LiquidParameters = JsonUtility.ToJson(m_LiquidParameters);
        }

        return data;
    }

    public override void ApplyState(StateMicroSaveData data) {
        if (data is LiquidContainerMicroSaveData) {
            var containerData = (LiquidContainerMicroSaveData)data;
            // Restores only when both the JSON and the type name are present; otherwise the
            // current liquid state is kept unchanged.
            if (containerData.LiquidParameters != string.Empty && containerData.LiquidParametersType != string.Empty &&
                containerData.LiquidParameters != null && containerData.LiquidParametersType != null) {
                var stateType = System.Type.GetType(containerData.LiquidParametersType);
                var liquidState = (MagicLiquidParameters)JsonUtility.FromJson(containerData.LiquidParameters, stateType);
                m_LiquidParameters = liquidState;
                m_GlassHolder.SaveLiquidParameters(m_LiquidParameters);
                m_MainColorTarget = MagicAnimalManager.Instance.GetBodyColor(liquidState.Color);
                m_LightColorTarget = MagicAnimalManager.Instance.GetBodyLightColor(liquidState.Color);
                m_GlassHolder.SetLiquidColor(m_MainColorTarget);
                StartTowardsColorIfNeeded();

                var logo = MagicAnimalManager.Instance.GetLogo(liquidState.Type);
                foreach (var item in m_LogoMesh) {
                    item.sprite = logo;
                }
            }
        }
    }
    #endregion
}
