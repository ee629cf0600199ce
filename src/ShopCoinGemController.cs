using UnityEngine;
using DG.Tweening;
#if CONFIG_360
using Sirenix.OdinInspector;
#endif

public class ShopCoinGemController : MonoBehaviour {
	public GameObject board;
	public BoxCollider btnclose;

	void Start(){
		board.transform.localScale = new Vector3 (0.1f, 0.1f, 0.1f);
		board.transform.DOScale (Vector3.one, 0.5f).SetEase (Ease.OutBack);
	}

	public void OnclickClose(){
		AudioController.Instance.SoundButtonAll ();
		btnclose.enabled = false;
		board.transform.DOScale (new Vector3 (0.1f, 0.1f, 0.1f), 0.5f).SetEase (Ease.InBack).OnComplete(Delete);
	}

	void Delete(){
		Destroy (this.gameObject);
	}

	void OnclickBuyCoin(tk2dUIItem uiitem){
		AudioController.Instance.SoundButtonAll ();
		switch (uiitem.gameObject.GetComponent<IndexController>().index) {
		case 0:
			InappController.Buy("com.mirorex.stickman.ghost2.10000gold");
			break;
		case 1:
			InappController.Buy("com.mirorex.stickman.ghost2.60000gold");
			break;
		case 2:
			InappController.Buy("com.mirorex.stickman.ghost2.135000gold");
			break;
		case 3:
			InappController.Buy("com.mirorex.stickman.ghost2.300000gold");
			break;
		}
	}
	void OnclickBuyGem(tk2dUIItem uiitem){
		AudioController.Instance.SoundButtonAll ();
		switch (uiitem.gameObject.GetComponent<IndexController>().index) {
		case 0:
			InappController.Buy("com.mirorex.stickman.ghost2.100diamond");
			break;
		case 1:
			InappController.Buy("com.mirorex.stickman.ghost2.600diamond");
			break;
		case 2:
			InappController.Buy("com.mirorex.stickman.ghost2.1350diamond");
			break;
		case 3:
			InappController.Buy("com.mirorex.stickman.ghost2.3000diamond");
			break;
		}
	}

}
