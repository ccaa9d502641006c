// TODO: the front-end issue writes the behaviour
using UnityEngine;

public class VideoMenu : MonoBehaviour
{
    public void Launch(MovieMenu movieMenu)
    {
    }
}
