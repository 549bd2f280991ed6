/*
 * Amount picker made of a title label and a text input that holds an integer kept within
 * 0..mMaxAmount. The value changes through held minus and plus buttons or typed text, then goes to
 * the ok callback, or the box is dismissed through the exit callback. SetData configures it, and
 * Start wires the two press buttons.
 */
using UnityEngine;

public class SelectAmountBox : MonoBehaviour {
	public UILabel amountTitleLbl;
	public UIInput amountInput;

	int mMaxAmount = 255;
	int mCurAmount = 0;
	public System.Action<int> mAmountOkAct = null;
	public System.Action mExitAct = null;

	public  SelectAmountBoxBtnPress AmountPressLComp;
	public  SelectAmountBoxBtnPress AmountPressRComp;
	
	void Start () {
		AmountPressLComp.BtnAct += DoMinusBtn;
		AmountPressRComp.BtnAct += DoAddBtn;
	}

	#region UIFunc

	public void SetData(string title, int maxAmount, int curAmount = 0, System.Action<int> amountOkAct = null, System.Action exitAct = null)
	{
		amountTitleLbl.text = title;
		mMaxAmount = maxAmount;
		mAmountOkAct = amountOkAct;
		mExitAct = exitAct;
		
		SetCurAmount(curAmount);
	}

	public void DoMinusBtn()
	{
		mCurAmount -= 1;
		SetCurAmount(mCurAmount);
	}
	
	public void DoAddBtn()
	{
		mCurAmount += 1;
		SetCurAmount(mCurAmount);
	}

	/// <summary>
	/// Clamps to 0..mMaxAmount and writes the result back to the input. For example, with a max of
	/// 10, a request of 12 shows 10.
	/// </summary>
	void SetCurAmount(int curAmount)
	{
		if(curAmount > mMaxAmount)
		{
			mCurAmount = mMaxAmount;
		}
		else if(curAmount < 0)
		{
			mCurAmount = 0;
		}
		else
		{
			mCurAmount = curAmount;
		}
		
		amountInput.value = mCurAmount.ToString();
	}

	/// <summary>
	/// Typed values are clamped the same way, but the input is rewritten only when clamping changed
	/// the value. Unparsable text leaves mCurAmount as it was.
	/// </summary>
	public void OnAmountChange()
	{
		int newAmount = 0;
		//UIInput Value Change必須要是有效string
		if(!int.TryParse(amountInput.value, out newAmount)) return;

		if(newAmount > mMaxAmount)
		{
			mCurAmount = mMaxAmount;
			amountInput.value = mCurAmount.ToString();
		}
		else if(newAmount < 0)
		{
			mCurAmount = 0;
			amountInput.value = mCurAmount.ToString();
		}
		else
		{
			mCurAmount = newAmount;
		}
	}

	public void DoOkBtn()
	{
        App.playSound(AudioBox.instance.Sure01Sound);

		if (mAmountOkAct != null)
			mAmountOkAct(mCurAmount);
	}
	
	public void DoCancelBtn()
	{    
        App.playSound(AudioBox.instance.BackBtnSound);

		if (mExitAct != null)
			mExitAct();
	}

	#endregion
}
