using UnityEngine;

/// <summary>
/// Swaps the colour of the UILabel on the same object; both colours are set in the inspector.
/// </summary>
public class ChangeLabelStatus : MonoBehaviour 
{
	#region  Attributes


	/// <summary>
	/// 激活标签颜色
	/// </summary>
	[SerializeField]
	private Color _activationColor;

	/// <summary>
	/// 灰显标签颜色
	/// </summary>
	[SerializeField]
	private Color _inactivationColor;

	#endregion

	#region Unity method



	// Use this for initialization
	
	private void Start () {
	
	}





	
	// Update is called once per frame
	private void Update () {
	
	}


	#endregion

	#region Public method


	/// <summary>
	/// Activations the label.
	/// </summary>
	public void ActivationLabel()
	{
		GetComponent< UILabel > ().color = _activationColor;
	}



	/// <summary>
	/// Inactivations the label.
	/// </summary>
	public void InactivationLabel()
	{
		GetComponent< UILabel >().color = _inactivationColor;

	}

	#endregion

}
