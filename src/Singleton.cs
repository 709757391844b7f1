/*
 * Lazy generic singleton: ShareInstance builds T on first access. Because _instance is still null
 * during that construction, Initialize runs; a later direct construction only logs an error.
 */
using UnityEngine;
using System;

public class Singleton<T> where T : class, new()
{
    public Singleton()
    {
        if (_instance != null)
        {
            Debug.Log("Singleton Error!!!");
        }
        else
        {
            Initialize();
        }
    }
    public static T ShareInstance
    {
        get
        {
            if (_instance == null)
            {
                _instance = Activator.CreateInstance<T>();
            }
            return _instance;
        }
    }
    private static T _instance;
    protected virtual void Initialize()
    {
    }
}
