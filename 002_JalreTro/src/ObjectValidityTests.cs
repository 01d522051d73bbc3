/*
 * Runs lists of scene object checks: RuntimeFix applies only the dynamic-object name fix, and
 * DoTest runs nine checks in report-only mode.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectValidityTests
{
	protected List<ObjectTestBase>	m_Tests = new List<ObjectTestBase>();

	public void RefreshAllPhysicBodies()
	{
		foreach(var pb in GameObject.FindObjectsOfType<PhysicsBody>())
		{
			pb.Refresh();
		}
	}

	public void RuntimeFix()
	{
		m_Tests.Clear();
		m_Tests.Add(new DynamicObjectNameTest());
		
		Debug.Log("Validation ...");
		
		
		foreach(var test in m_Tests)
		{
			test.Do(true);
		}
	}

	public void DoTest()
	{
		m_Tests.Clear();

		m_Tests.Add(new SnapperHoldersTest());
		m_Tests.Add(new PrefabsObjectsTest());
		m_Tests.Add(new MountsTest());
		m_Tests.Add(new SnappersTest());
		m_Tests.Add(new PhysicsTest());
		m_Tests.Add(new CharacterTest());
		m_Tests.Add(new InteractablesTest());
		m_Tests.Add(new AudioControllerTest());
		m_Tests.Add(new AnimationTest());
		
		Debug.Log("Validation test ...");

		
		foreach(var test in m_Tests)
		{
			// Both overloads are called because the tests here override either Do() or Do(bool).
			test.Do();
			test.Do(false);
		}
	}

}
