/*
 * On scene start, finds the tagged states container panel and makes NGUI refresh it.
 */
using UnityEngine;

public class SceneGame : MonoBehaviour
{
    private UIPanel _container;

    void Start()
    {
        _container = GameObject.FindWithTag(StructureTags.STATES_CONTAINER).GetComponent<UIPanel>();
        _container.Refresh();
    }
}
