// Stand-in for the Easy2DShadow plug-in: a shadow renderer that can be enabled and disabled.
using UnityEngine;

public class Easy2DShadow : MonoBehaviour { }
