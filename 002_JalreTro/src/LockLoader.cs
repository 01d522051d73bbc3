/*
 * On Awake, unless the app is all free, spawns the lock prefab under this object and gives its
 * LockBase the keys and lock time. The LockBase is then registered with LocksManager. The main key
 * picks a one-letter code that is passed to AlvitroHelper.GetInnerIAPPremiumAccount, and the
 * spawned object is activated two seconds later. Each enable passes AlvitroHelper.IsPremiumAccount
 * to the floor lock controller.
 */
using System.Collections.Generic;
using ValraDex;
using UnityEngine;

#pragma warning disable CS0649
public class LockLoader : AdvancedMonoBehaviour
{
    [SerializeField]
    protected string m_MainKey;

    [SerializeField]
    protected List<string> m_OtherKeys;

    [SerializeField]
    protected GameObject m_PrefabNormal;

    [SerializeField]
    protected GameObject m_PrefabNoAds; 

    [SerializeField]
    protected GameObject m_PrefabNotAvailable;

    [SerializeField]
    protected LockTime m_LockTime;
    
    protected GameObject m_Object;

    public AlvitroFloorLockController alvitroFloorLockController;

    public void Awake()
    {
        if(App.Instance.AllFree)
        {
            return;
        }
        
        GameObject prefab = null;
        
        
        prefab = m_PrefabNoAds;
  
        // The m_Object check stops a second spawn if an instance already exists.
        if(prefab != null && m_Object == null)
        {
            //形象を出す
            m_Object = Instantiate(prefab);
            m_Object.transform.parent = transform;
            m_Object.transform.Identity();
            
            LockBase l = m_Object.GetComponent<LockBase>();
            l.SetKeys(m_MainKey, m_OtherKeys);
            l.SetLockTime(m_LockTime);
            
            LocksManager.Instance.AddLockType(l);
            
            //このフロア名を変数に入れる
            string code = "";
            // A key other than these four leaves code as an empty string, and that is still passed
            // on.
            if(m_MainKey.Equals("unlock_all_floors"))
                code = "E";
            else if(m_MainKey.Equals("mountain_island"))
                code = "F";
            else if(m_MainKey.Equals("forest_island"))
                code = "G";
            else if(m_MainKey.Equals("dragon_creator"))
                code = "D";
            //AlvitroServerで課金認証を確認してみる
            AlvitroHelper.GetInnerIAPPremiumAccount(code);
            
            // Invoke finds the method by name, so renaming alvitroSetChildActive breaks this call
            // without a compile error.
            Invoke("alvitroSetChildActive",2f);
        }
    }

    void alvitroSetChildActive()
    {
        m_Object.SetActive(true);
    }

    /// <summary>
    /// Runs on every enable, including the first one right after Awake. alvitroFloorLockController
    /// must be assigned even when Awake returns early for AllFree.
    /// </summary>
    private void OnEnable()
    {
        alvitroFloorLockController.AlvitroFloorLockAuth(AlvitroHelper.IsPremiumAccount);
    }
}
