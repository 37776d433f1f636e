/*
 * Holds one quiz question and its four answer texts. SetData sets them together, read-only
 * properties expose them, and the values can also come from the serialized fields.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sentai{
	public class QuizData : CustomMonoBehaviour{
	//問題文
		[SerializeField]
		private string questionText;

	//答えA
		[SerializeField]
		private string answerTextA;

	//答えB
		[SerializeField]
		private string answerTextB;

	//答えC
		[SerializeField]
		private string answerTextC;

	//答えD
		[SerializeField]
		private string answerTextD;


		public string QuestionText{
			get {
				return questionText;
			}
		}
		public string AnswerTextA{
			get {
				return answerTextA;
			}
		}
		public string AnswerTextB{
			get {
				return answerTextB;
			}
		}
		public string AnswerTextC{
			get {
				return answerTextC;
			}
		}
		public string AnswerTextD{
			get {
				return answerTextD;
			}
		}

		/// <summary>
		/// Overwrites all five texts at once, without checking any argument.
		/// </summary>
		public void SetData (string text,string ansA,string ansB,string ansC,string ansD){
			questionText = text;
			answerTextA = ansA;
			answerTextB = ansB;
			answerTextC = ansC;
			answerTextD = ansD;
		}
}
}
