/*
 * Saves and loads one progress value, Global.SkipWorld, as XML in an XNA storage container. Saving
 * and loading follow the same flow. If the remembered device is still connected it is reused;
 * otherwise the device selector is shown asynchronously and the work continues in a callback once
 * a device is picked. Finished is false while a selector is pending and is set back to true when
 * the work ends or fails, so callers can poll it. Most errors are caught and end the operation
 * quietly.
 */
using System;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using System.Xml.Serialization;

using Microsoft.Xna.Framework.GamerServices;








namespace Parkza.Model
{
    public class SaveAndLoad
    {
        private string containerName = "Parkza2k14";
		private string filename = "parkza.sav";
        /// <summary>
        /// Kept between calls, so later saves and loads skip the selector as long as it stays
        /// connected.
        /// </summary>
        StorageDevice device;

        public SaveAndLoad()
        {
            Finished = true;
        }

        public bool Finished { get; set; }
        public void InitiateSave()
        {
            // Any exception on the reuse path is swallowed, and control falls through to showing
            // the selector.
            try
            {
                if (device != null)
                    if (device.IsConnected)
                    {
                        DoSave();
                        return;
                    }
            }
            catch
            {
            }
            // The selector is not opened while the Guide overlay is visible. In that case nothing
            // happens and Finished keeps its value.
            if (!Guide.IsVisible)
            {
                try
                {
                    // Finished goes false before the asynchronous selector starts. The callback
                    // sets it true again, or the catch below does if the selector cannot start.
                    Finished = false;
                    device = null;

                    // Display the device selector
                    StorageDevice.BeginShowSelector(Global.ActivePlayer,
                        this.SaveToDevice, null);
                }
                catch
                {
                    Finished = true;
                }
            }
        }


        private void SaveToDevice(IAsyncResult result)
        {
            // Get the selected storage device
            try
            {
                // A failure here ends the save with Finished true and nothing written.
                device = StorageDevice.EndShowSelector(result);
            }
            catch
            {
                Finished = true;
                return;
            }
            DoSave();

        }


        private void DoSave()
        {
            
                // If no connected device is available, nothing is written, but Finished is still
                // set true below, so a waiting caller is released.
                if (device != null)
                    if (device.IsConnected)
                    {
                        SaveGame saveGame = new SaveGame();

                        // save the level
                        saveGame.level = Global.SkipWorld;

                        Stream stream = null;
                        StorageContainer container = null;
                        try
                        {
                            // start the asynchronous save process
                            IAsyncResult result = device.BeginOpenContainer(containerName,
                                null, null);

                            // wait for the result
                            result.AsyncWaitHandle.WaitOne();

                            // get the container
                            container = device.EndOpenContainer(result);

                            // Any existing save is deleted first, so CreateFile starts from an
                            // empty file.
                            if (container.FileExists(filename))
                                container.DeleteFile(filename);

                            // create a new file
                            stream = container.CreateFile(filename);

                            // write to the file
                            XmlSerializer serializer = new
                                XmlSerializer(typeof(SaveGame));
                            // Errors from opening, deleting or writing are swallowed. The stream
                            // and the container are still closed below.
                            serializer.Serialize(stream, saveGame);

                            // close the wait handle
                            result.AsyncWaitHandle.Close();
                        }
                        catch
                        {
                        }
                        if (stream != null)
                            stream.Close();
                        if (container != null)
                            container.Dispose();
                        Finished = true;

                    }
                Finished = true;

        }

        /// <summary>
        /// XmlSerializer writes this as an element holding only the level number.
        /// </summary>
        public struct SaveGame
        {
            public int level;
        }


        public void InitiateLoad()
        {
            try
            {
                // If DoLoad throws while reading through the remembered device, the exception is
                // swallowed here and the selector is shown instead.
                if (device != null)
                    if (device.IsConnected)
                    {
                        DoLoad();
                        return;
                    }
            }
            catch
            {
            }
            if (!Guide.IsVisible)
            {
                try
                {
                    Finished = false;
                    device = null;

                    // Display the device selector
                    StorageDevice.BeginShowSelector(Global.ActivePlayer,
                        this.LoadFromDevice, null);
                }
                catch
                {
                    Finished = true;
                }
            }
        }


        private void DoLoad()
        {
            StorageContainer container = null;
            IAsyncResult result;
            

            // Any exception while opening the container ends the load with Finished true and
            // SkipWorld unchanged. This includes a NullReferenceException when device is null.
            try
            {
                // start the asynchronous open process
                result = device.BeginOpenContainer(containerName,
                    null, null);

                // wait for the result and close the wait handle
                result.AsyncWaitHandle.WaitOne();

                // get the container and dispose of the result
                container = device.EndOpenContainer(result);
                
                result.AsyncWaitHandle.Close();
            }
            catch
            {
                Finished = true;
                return;   
            }


            Stream stream = null;
            
            // There is no catch here. A read or deserialization error propagates to the caller
            // after the finally block closes the stream and container, and this method does not
            // set Finished in that case.
            try
            {
                // A missing save file is treated as a fresh start at level 1.
                if (container.FileExists(filename))
                {
                    // open the file
                    stream = container.OpenFile(filename, FileMode.Open);

                    // read from the file
                    XmlSerializer serializer = new XmlSerializer(typeof(SaveGame));
                    SaveGame saveGame = (SaveGame)serializer.Deserialize(stream);

                    // assign the save game data
                    Global.SkipWorld = saveGame.level;
                }
                else
                {
                    Global.SkipWorld = 1;
                }
            }
            finally
            {
                if (stream != null)
                    stream.Close();
                if (container != null)
                    container.Dispose();
            }
            Finished = true;
        }

        /// <summary>
        /// a result that contains objects from the selected storage device
        /// </summary>
        private void LoadFromDevice(IAsyncResult result)
        {
            // get the selected storage device
            try
            {
                // Errors from EndShowSelector and from DoLoad both end here with Finished true.
                device = StorageDevice.EndShowSelector(result);
                DoLoad();
            }
            catch
            {
                Finished = true;
            }
        }
    }
}
