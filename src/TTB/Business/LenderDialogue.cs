/*
 * Holds one line a lender says, tagged with a text type, plus the three text type values.
 */
using UnityEngine;

namespace TTB.Business
{
	public class LenderDialogue
	{
		public LenderDialogue ()
		{
		}

		public int LenderDialogueId { get; set; }
		public int LenderId  { get; set; }
		/// <summary>
		/// A plain string; nothing here restricts it to LendDialogTextType values.
		/// </summary>
		public string TextType  { get; set; }
		public string Text  { get; set; }
	}

	public class LendDialogTextType
	{
		public const string BorrowDialogue = "BorrowDialogue";
		public const string PaymentSuccess = "PaymentSuccess";
		public const string PaymentFail = "PaymentFail";
	}
}
