/*
 * Shows the latest screenshot as a shareable icon and hands it to the Android share sheet. Opening
 * the panel schedules nativeShareInvoke after 1.75 seconds, so sharing starts by itself unless
 * closing the panel or clicking the icon cancels the pending call first. shareItem writes the
 * icon's texture to a PNG file. It then sends the file and the icon's share text through an
 * ACTION_SEND intent wrapped in a chooser.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;

using branoren;
using doodleRace;

namespace doodleRace
{
	public class SharePanel: MenuPanel
	{
	
	
		public override void close()
		{
			base.close();
		
			// Cancelling here stops a pending automatic share from firing after the panel has
			// closed.
			if (IsInvoking ("nativeShareInvoke")) {
				CancelInvoke ("nativeShareInvoke");
			}
		}
	
		public override void open (float delay = 0.0f)
		{
			base.open(delay);
			
			// This check keeps repeated opens from queuing a second share.
			if (! IsInvoking ("nativeShareInvoke")) {
				Invoke ("nativeShareInvoke", 1.75f);   		
			}
		}
		
	
		void nativeShareInvoke ()
		{
			shareItem(layoutTransform.FindChild("Icon_1"));
		}
		
		public void setItem (int index, ScreenshotData screenshotData)
		{
			// Icons are numbered from 1, so index 1 finds the child Icon_1.
			Transform iconTransform = layoutTransform.FindChild ("Icon_" + index); 
			ShareItemRenderer itemRenderer = iconTransform.GetComponent<ShareItemRenderer> ();
			itemRenderer.setItem (screenshotData.texture, screenshotData);
		}
	 
		
	  
	
	  
		public void shareItem (Transform iconTransform)
		{
		
			Console.trace ("shareItem(): " + iconTransform.name);
		
		
			ShareItemRenderer itemRenderer = iconTransform.GetComponent <ShareItemRenderer>();
			Transform screenShotTransform = iconTransform.FindChild ("RawImage");
			RawImage image = screenShotTransform.GetComponent<RawImage> ();
		   
			string filePath = Application.persistentDataPath + "/ShareScreenShot.png";
		
		
			Texture2D texture = image.texture as Texture2D;
			// EncodeToPNG needs a readable Texture2D. If the image holds another texture type,
			// texture is null and this throws.
			byte[] pngData = texture.EncodeToPNG ();
		
			// FileMode.Create truncates any earlier file, so each share overwrites the same fixed
			// file.
			FileStream fileStream = File.Open (filePath, FileMode.Create);
			BinaryWriter binaryWriter = new BinaryWriter (fileStream);
			binaryWriter.Write (pngData);
			fileStream.Close ();
		
			AnalyticsDecorator.instance.shareIconClick ();
		
			Console.trace ("shareText = " + itemRenderer.shareText);
			Console.trace ("fileName = file://" + filePath);
		
			
		

		
			AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
			AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
			intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
       
        	AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
		
			// The intent points at the written file through a file URI and carries the renderer's
			// share text. The subject and the chooser title both use the renderer's label, which
			// is empty for the common screenshot type.
			AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + filePath);
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), itemRenderer.shareText);
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "Out of Brakes " + itemRenderer.label);
			intentObject.Call<AndroidJavaObject>("setType", "image/png");
			
			
		
		
       
        	AndroidJavaClass unity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
        	AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        
        	AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, itemRenderer.label);
        	currentActivity.Call ("startActivity", chooser);
		}
	 
	
	
		public void screenShot_1_Click ()
		{
		
			if (! invalidateEvent ()) {
				return;
			}
		
		
			// The click shares at once, so the scheduled automatic share is cancelled to keep a
			// second chooser from opening.
			if (IsInvoking ("nativeShareInvoke")) {
				CancelInvoke ("nativeShareInvoke");
			}
		
			shareItem(layoutTransform.FindChild("Icon_1"));
		}
	 
		public override void OnEnable ()
		{
			base.OnEnable();
		
			PaparazzoController paparazzoController = DoodleRace.instance.paparazzo;

			setItem (1, paparazzoController.getScreenshotByIndex (0));
		}
	}
}
