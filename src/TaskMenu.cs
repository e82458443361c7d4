/*
 * Keeps at most one TaskMenu, loaded from Resources under the object named "Canvas". Create does
 * nothing while one exists. Close destroys it and clears the static slot so that Create can build
 * a new one.
 */
using UnityEngine;

public class TaskMenu : MonoBehaviour
{
    const string _ResourcePath = "Task/TaskMenu";

    static TaskMenu instance = null;
    public static void Create()
    {
        if (instance == null)
        {
            instance = Instantiate(
                Resources.Load<TaskMenu>(_ResourcePath),
                GameObject.Find("Canvas").transform
            );


        }
    }

    public void Close()
    {
        if (instance != null)
        {
            Destroy(instance.gameObject);
            instance = null;
        }
    }

}
