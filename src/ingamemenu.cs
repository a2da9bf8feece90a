/*
 * Handles the in-game menu buttons: opening swaps the main Canvas for the pnl panel and closing
 * swaps them back, while the others load scene 0 or quit.
 */
using UnityEngine;

public class ingamemenu : MonoBehaviour {
	//オブジェクト変数//
	public GameObject pnl;
	public GameObject Menu;
	public GameObject Exit;
	public GameObject Close;
	public GameObject Canvas;
	
	//メニューボタン//
	public void pnlClicked()
	{
		pnl.SetActive(true);
		Canvas.SetActive(false);
	}
	
	//タイトルメニューボタン//
	public void MenuClicked()
	{
		Application.LoadLevel(0);
	}
	
	//ゲーム終了ボタン//
	public void ExitClicked()
	{
		Application.Quit();
	}
	
	//paramenu終了ボタン//
	public void CloseClicked()
	{
		pnl.SetActive(false);
		Canvas.SetActive(true);
	}
}
