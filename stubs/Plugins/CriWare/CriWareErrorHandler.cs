// Stand-in for CriWare's CriWareErrorHandler: the component that would report the middleware's errors; there are none here.
using UnityEngine;

public class CriWareErrorHandler : MonoBehaviour
{
}
