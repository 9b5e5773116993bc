/*
 * Empty component whose Start and Update hooks do nothing.
 */
using UnityEngine;

public class Effect_NpcBullet : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
