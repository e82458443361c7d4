/*
 * Holds only a private constant key string and has no other members.
 */
using UnityEngine;


public class BoxColliderGizmoHelper : MonoBehaviour
{

    private const string editorPrefBoxColliderGizmoEnabledStatus = "EditorPrefBoxColliderGizmoEnabledStatus";
}
