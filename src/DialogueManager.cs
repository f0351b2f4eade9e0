using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System;
using System.Xml.Schema;
using UnityEngine.UI;

[System.Serializable]
public class ConvNode
{
	public string prompt;
	public string[] replies;
	public int[] nodeLinks;
}

//DIALOGUE MANAGER
//THIS SCRIPT OPENS THE XML DIALOGUE FILE AND READS IT INTO EACH DIALOGUE SCRIPT THAT REQUIRES IT.
public class DialogueManager : MonoBehaviour 
{
	public TextAsset infoAsset;//the dialogue XML file.

	public XmlNodeList dialogueList;//a list of all the dialogue nodes in the file.

	//opens the dialogue XML file and loads the nodes.
	void Start () 
	{
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(infoAsset.text);
		// Only <conv> elements are collected, in document order from anywhere in the file.
		// dialogueList stays null until Start has run.
		dialogueList = xmlDoc.GetElementsByTagName("conv");
	}
}
