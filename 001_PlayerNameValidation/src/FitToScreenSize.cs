using UnityEngine;

//El objetivo de este script es escalar la UI manteniendo la proporción correcta y evitando cortes incoherentes al abrir un area movible. Para ello escalera el elemento al que hace referencia obteniendo
//una relación de aspecto con el tamaño de la pantalla activa. Por otra parte también deberá actualizar los offset del área movible para que el texto que aproveche el espacio extra dando más sensación de continuidad y que
//no interrumpa tan abruptamente. La escala se calcula como el ancho de la pantalla partido por el alto de la misma, que a su vez se divide por el ancho y alto del juego actuales. Esto nos da la distancia en porcentaje del
//ancho de la pantalla difrente respecto al ancho por defecto y que necesitamos para ajustar el texto. De cara a escalar simplemente nos valdría con la escala en el eje x, pero en el eje y también es necesario el ajuste de 
//modo que el contenido no se desfase.
public class FitToScreenSize : MonoBehaviour {

	public UIPanel[] draggablePanels;

	void Awake()
	{
		// Scale is the screen aspect over 16:9; for example 4:3 gives 1.333 / 1.778 = 0.75.
		float n = ((float) Screen.width / (float) Screen.height) / (1280.0f/720.0f);
		Vector3 finalScale = new Vector3(n,n, 1);
		transform.localScale = finalScale;
		// The clip grows by 150 times the missing scale; at n = 0.75, h is 37.5, so the clip is
		// 637.5 high with its centre at 304.75.
		float h = 150 * (1 - n);
		Vector4 finalOffset = new Vector4(0,286 + h/2,1364,600+h);
		foreach(UIPanel d in draggablePanels)
		{
			d.clipRange = finalOffset;
		}
	}

}
