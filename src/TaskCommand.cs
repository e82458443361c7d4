using System;
using FluxCore.DataGenerator;
using RSG;
using UnityEngine;

//Visual Reaction To Event
//Ex: Customer leaved so its seat reverts to empty state again

public class TaskCommand
{
    public bool executeInstantly;
    public TaskCommandData commandData;

    //Base Task command
    public TaskCommand()
    {
    }

    //To Be Overriden
    public virtual IPromise Execute(){
        Debug.LogError("Execute not implemented");
        return null;
    }

    /// <summary>
    /// Subclasses whose data gets processed must override this, or it throws.
    /// </summary>
    public virtual void ProcessCommandData(){
        throw new System.Exception("ProcessCommandData not implemented");
    }
}
