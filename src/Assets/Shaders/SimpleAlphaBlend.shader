// Unlit, alpha-blended: the texture times the vertex colour times the material's colour.
// PhantomText and GameRenderer ask for it by name; Unity shows no text or image without it.
Shader "SimpleAlphaBlend" {
	Properties {
		_Color ("Main Color", Color) = (1,1,1,1)
		_MainTex ("Base (RGB) Trans (A)", 2D) = "white" {}
	}
	SubShader {
		Tags { "Queue"="Transparent" "IgnoreProjector"="True" "RenderType"="Transparent" }
		Lighting Off
		ZWrite Off
		Cull Off
		Blend SrcAlpha OneMinusSrcAlpha
		Pass {
			BindChannels {
				Bind "Vertex", vertex
				Bind "TexCoord", texcoord
				Bind "Color", color
			}
			SetTexture [_MainTex] { combine texture * primary }
			SetTexture [_MainTex] { constantColor [_Color] combine previous * constant }
		}
	}
}
