/*
 * Holds the template image for the matching tool and stores it as a bitmap beside the tool's json
 * file, tracking a model path and name. Load reads name.bmp from the directory of the path it is
 * given and converts it to grey; both Save overloads write hoImage back under the same name.
 * ModelName rewrites only the file-name part of ModelFullPath, so setting it keeps the directory
 * and extension.
 */
using HalconDotNet;
using Microsoft.Win32;
using OpenCvSharp;
using System;
using System.IO;
using static DaldaRel.Alogrithms.OpenCvSharp.FindModelTool;

namespace DaldaRel.Alogrithms.OpenCvSharp
{
    public class OModel
    {
        /// <summary>
        /// Single-channel after a successful Load; null or empty when no template exists.
        /// </summary>
        public Mat hoImage;
        public string ModelFullPath = @"C:\LB_SmartVisionModel\ModelName" + ".temp";
        public FindModelTool.ModelType Type = ModelType.灰度匹配;

        public OModel(string modelName = "")
        {
            this.ModelName = modelName;
        }
        /// <summary>
        /// Loads immediately from the given path, so a missing bitmap leaves hoImage null.
        /// </summary>
        public OModel(string modelFullPath, ModelType modelType, string modelName)
        {
            ModelFullPath = modelFullPath;
            this.ModelName = modelName;
            Type = modelType;
            switch (modelType)
            {
                default:
                    Load(this.ModelFullPath, modelType);
                    break;
            }
        }

        /// <summary>
        /// Example: with path "D:\m\A.model", setting "B" gives "D:\m\B.model".
        /// </summary>
        public string ModelName
        {
            get
            {
                return Path.GetFileNameWithoutExtension(this.ModelFullPath);
            }
            set
            {
                String fileExtension = Path.GetExtension(this.ModelFullPath);
                String dirPath = Path.GetDirectoryName(this.ModelFullPath);
                this.ModelFullPath = dirPath + @"\" + value + fileExtension;
            }
        }


        /// <summary>
        /// Width and Height return 0 when there is no image.
        /// </summary>
        public Int32 Width
        {
            get
            {
                if (hoImage == null || hoImage.Empty()) return 0;
                return hoImage.Width;
            }
        }
        public Int32 Height
        {
            get
            {
                if (hoImage == null || hoImage.Empty()) return 0;
                return hoImage.Height;
            }

        }

        /// <summary>
        /// The image path comes from the directory and base name of fullPath, e.g.
        /// "D:\cfg\Tool1\Tool1.json" reads "D:\cfg\Tool1\Tool1.bmp".
        /// </summary>
        public bool Load(string fullPath, FindModelTool.ModelType modelType)
        {
            try
            {
                if (string.IsNullOrEmpty(fullPath)) return false;
                string _dirPath = System.IO.Path.GetDirectoryName(fullPath);
                ModelName = System.IO.Path.GetFileNameWithoutExtension(fullPath);
                // ModelFullPath is rebuilt with a .model extension; it records a name only and is
                // not read from.
                ModelFullPath = _dirPath + @"\" + ModelName;
                ModelFullPath += ".model";
                this.Type = modelType;

                string fileName = System.IO.Path.GetFileNameWithoutExtension(fullPath);
                string imagePath = Path.Combine(_dirPath, fileName + ".bmp");
                if (System.IO.File.Exists(imagePath))
                    hoImage = Cv2.ImRead(imagePath, ImreadModes.Color);
                else
                    hoImage = null;

                // Without an existing file no template is loaded (an earlier one is dropped) and
                // false is returned.
                if (hoImage == null || hoImage.Empty()) return false;
                // ImRead with Color returns three channels, so the grey conversion runs on every
                // loaded file.
                if (hoImage.Channels() != 1)
                {
                    Cv2.CvtColor(hoImage, hoImage, ColorConversionCodes.BGR2GRAY);
                }
                return true;
            }
            catch
            {
                // On an exception the type falls back to the default and false is returned.
                this.Type = ModelType.灰度匹配;
                return false;
            }
        }

        /// <summary>
        /// Writes the image beside fullPath as name.bmp and returns ImWrite's result.
        /// </summary>
        public bool Save(string fullPath)
        {
            try
            {
                if (string.IsNullOrEmpty(fullPath)) return false;
                string _dirPath = System.IO.Path.GetDirectoryName(fullPath);
                if (!System.IO.Directory.Exists(_dirPath))
                {
                    try
                    {
                        // Creation errors are ignored; ImWrite then fails and Save returns false.
                        System.IO.Directory.CreateDirectory(_dirPath);
                    }
                    catch (Exception ex)
                    {
                    }
                }
                ModelName = System.IO.Path.GetFileNameWithoutExtension(fullPath);

                string fileName = System.IO.Path.GetFileNameWithoutExtension(fullPath);
                string imagePath = Path.Combine(_dirPath, fileName + ".bmp");
                return Cv2.ImWrite(imagePath, hoImage);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Also sets ModelFullPath and Type, as Load does, before writing the bitmap.
        /// </summary>
        public bool Save(string fullPath, FindModelTool.ModelType modelType)
        {
            try
            {
                if (string.IsNullOrEmpty(fullPath)) return false;
                string _dirPath = System.IO.Path.GetDirectoryName(fullPath);
                if (!System.IO.Directory.Exists(_dirPath))
                {
                    try
                    {
                        System.IO.Directory.CreateDirectory(_dirPath);
                    }
                    catch (Exception ex)
                    {
                    }
                }
                ModelName = System.IO.Path.GetFileNameWithoutExtension(fullPath);
                ModelFullPath = _dirPath + @"\" + ModelName;
                ModelFullPath += ".model";
                this.Type = modelType;

                string fileName = System.IO.Path.GetFileNameWithoutExtension(fullPath);
                string imagePath = Path.Combine(_dirPath, fileName + ".bmp");
                return Cv2.ImWrite(imagePath, hoImage);
            }
            catch
            {
                return false;
            }
        }
    }
}
