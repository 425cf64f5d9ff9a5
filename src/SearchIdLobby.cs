/*
 * Declares the lobby search callback type and a response holding an id and a pass, both -1 until
 * set.
 */
using ApePlugin;
using UnityEngine;

public delegate void SearchIdLobbyCallback();

public class SearchIdLobbyResponse
{
	public int my_id = -1;
	public int pass = -1;
}
