using System;
using CustomPrint;
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.Events;

namespace Dordaria.Other
{
	/// <summary>
	/// Example script which shows how to handle input from a TMP_Text object.
	/// </summary>
	public class Text_Mesh_Pro_Event_Handler : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
	{

		/// <summary>
		/// Event delegate triggered when pointer hovers over a character.
		/// </summary>
		[Serializable]
		public class CharacterSelectionEvent : UnityEvent<char, int> { }


		/// <summary>
		/// Event delegate triggered when pointer hovers over a word.
		/// </summary>
		[Serializable]
		public class WordSelectionEvent : UnityEvent<string, int, int> { }


		/// <summary>
		/// Event delegate triggered when pointer hovers over a link.
		/// </summary>
		[Serializable]
		public class LinkSelectionEvent : UnityEvent<string, string, int> { }

		[SerializeField]
		TMP_Text m_TextComponent;

		[SerializeField]
		Camera m_Camera;

		[SerializeField]
		Canvas m_Canvas;


		// Event delegates triggered on click.
		[SerializeField]
		private CharacterSelectionEvent m_OnCharacterSelection = new CharacterSelectionEvent();

		[SerializeField]
		private WordSelectionEvent m_OnWordSelection = new WordSelectionEvent();

		[SerializeField]
		private LinkSelectionEvent m_OnLinkSelection = new LinkSelectionEvent();




		int m_selectedLink = -1;

		int m_lastCharIndex = -1;

		int m_lastWordIndex = -1;


		/// <summary>
		/// Event delegate triggered when pointer hovers over a character.
		/// </summary>
		public CharacterSelectionEvent onCharacterSelection
		{
			get { return m_OnCharacterSelection; }
			set { m_OnCharacterSelection = value; }
		}

		/// <summary>
		/// Event delegate triggered when pointer hovers over a word.
		/// </summary>
		public WordSelectionEvent onWordSelection
		{
			get { return m_OnWordSelection; }
			set { m_OnWordSelection = value; }
		}


		/// <summary>
		/// Event delegate triggered when pointer hovers over a link.
		/// </summary>
		public LinkSelectionEvent onLinkSelection
		{
			get { return m_OnLinkSelection; }
			set { m_OnLinkSelection = value; }
		}


		public Camera Camera {
			get { return m_Camera; }
			set { m_Camera = value; } 
		}
		public Canvas Canvas
		{
			get { return m_Canvas; }
			set { m_Canvas = value; } 
		}

 
	
		public void OnPointerEnter(PointerEventData eventData)
		{
	
		}

		public void OnPointerExit(PointerEventData eventData)
		{

		}

 
		public void OnPointerClick(PointerEventData eventData)
		{ 

			// Uses the mouse position and the Camera property, so the camera must match the canvas
			// render mode.
			int linkIndex = TMP_TextUtilities.FindIntersectingLink (m_TextComponent, Input.mousePosition, Camera );

			// The length check avoids indexing an empty link table when a link index is reported.
			if (linkIndex != -1 && m_TextComponent.textInfo.linkInfo.Length>0)
            {
                TMP_LinkInfo linkInfo = m_TextComponent.textInfo.linkInfo[linkIndex];

				SendOnLinkSelection(linkInfo.GetLinkID(), linkInfo.GetLinkText(), linkIndex);

			}
		}
		public void OnPointerClick(string id, string text,int index )
		{
			Q.print(id + "   " + text + "     " + index);
		}
		void SendOnCharacterSelection(char character, int characterIndex) { 
			if (onCharacterSelection != null)
			{
				onCharacterSelection.Invoke(character, characterIndex);
			}
		}

		void SendOnWordSelection(string word, int charIndex, int length)
		{
			if (onWordSelection != null)
				onWordSelection.Invoke(word, charIndex, length);			 
		}

		void SendOnLinkSelection(string linkID, string linkText, int linkIndex)
		{
			if (onLinkSelection != null)
				onLinkSelection.Invoke(linkID, linkText, linkIndex);
		}
	}
}
