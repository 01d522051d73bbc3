/*
 * Throws a test exception on the first Update and then on every 61st Update after that. The
 * counter runs down from 60 to 0 between throws.
 */
using System;
using UnityEngine;

public class Crashlytics : MonoBehaviour
{
    private int updatesBeforeException;

    void Start()
    {
        updatesBeforeException = 0;
    }

    void Update()
    {
        throwExceptionEvery60Updates();
    }

    private void throwExceptionEvery60Updates()
    {
        if (updatesBeforeException > 0)
        {
            updatesBeforeException--;
        }
        else
        {
            // The counter is reset before the throw because the throw ends the method and nothing
            // after it would run.
            updatesBeforeException = 60;
            throw new Exception("test exception please ignore");
        }
    }
}
