/*
 * Base for room loaders; load and unload do nothing until overridden.
 */
using UnityEngine;

public class LoadController : MonoBehaviour
{
    public virtual void load()
    {
        
    }

    public virtual void unload()
    {

    }
}
