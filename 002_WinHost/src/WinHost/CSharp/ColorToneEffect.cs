/*
 * Tints an element: its luminance is mapped onto a ramp from DarkColor to LightColor, mixed with
 * the original colours by Toned (0 none, 1 full), after Desaturation (0 none, 1 grey) removes
 * colour. The pixel shader is the resource Effects/ColorTone.ps, ps_2_0 byte code of this listing
 * (WPF hands in premultiplied colours, so the tone ramp is scaled by alpha):
 *     def c4, 0.3, 0.59, 0.11, 0
 *     dcl t0.xy
 *     dcl_2d s0
 *     texld r0, t0, s0              ; input colour
 *     dp3 r1.x, r0, c4              ; luminance
 *     lrp r2.xyz, c0.x, r1.x, r0    ; Desaturation
 *     mul r3.xyz, c3, r0.w
 *     add r4.xyz, c2, -c3
 *     mad r3.xyz, r4, r1.x, r3      ; DarkColor..LightColor ramp
 *     lrp r2.xyz, c1.x, r3, r2      ; Toned
 *     mov r2.w, r0.w
 *     mov oC0, r2
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace WinHost.CSharp
{
	public class ColorToneEffect : ShaderEffect
	{
		private static readonly PixelShader Shader = new PixelShader
		{
			UriSource = new Uri("pack://application:,,,/calrera;component/Effects/ColorTone.ps", UriKind.Absolute)
		};

		public static readonly DependencyProperty InputProperty = RegisterPixelShaderSamplerProperty("Input", typeof(ColorToneEffect), 0);
		public static readonly DependencyProperty DesaturationProperty =
			DependencyProperty.Register(nameof(Desaturation), typeof(double), typeof(ColorToneEffect), new UIPropertyMetadata(0.0, PixelShaderConstantCallback(0)));
		public static readonly DependencyProperty TonedProperty =
			DependencyProperty.Register(nameof(Toned), typeof(double), typeof(ColorToneEffect), new UIPropertyMetadata(0.0, PixelShaderConstantCallback(1)));
		public static readonly DependencyProperty LightColorProperty =
			DependencyProperty.Register(nameof(LightColor), typeof(Color), typeof(ColorToneEffect), new UIPropertyMetadata(Colors.White, PixelShaderConstantCallback(2)));
		public static readonly DependencyProperty DarkColorProperty =
			DependencyProperty.Register(nameof(DarkColor), typeof(Color), typeof(ColorToneEffect), new UIPropertyMetadata(Colors.Black, PixelShaderConstantCallback(3)));

		public ColorToneEffect()
		{
			PixelShader = Shader;
			UpdateShaderValue(InputProperty);
			UpdateShaderValue(DesaturationProperty);
			UpdateShaderValue(TonedProperty);
			UpdateShaderValue(LightColorProperty);
			UpdateShaderValue(DarkColorProperty);
		}

		public double Desaturation
		{
			get { return (double)GetValue(DesaturationProperty); }
			set { SetValue(DesaturationProperty, value); }
		}

		public double Toned
		{
			get { return (double)GetValue(TonedProperty); }
			set { SetValue(TonedProperty, value); }
		}

		public Color LightColor
		{
			get { return (Color)GetValue(LightColorProperty); }
			set { SetValue(LightColorProperty, value); }
		}

		public Color DarkColor
		{
			get { return (Color)GetValue(DarkColorProperty); }
			set { SetValue(DarkColorProperty, value); }
		}
	}
}
