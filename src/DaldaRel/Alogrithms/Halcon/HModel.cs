/*
 * Holds one HALCON matching model handle together with its reference image and type, and maps a
 * base name to the files that store them. Load and Save(string, ModelType) drop the extension of
 * any given path and derive <dir>\<name>.model, with .dfm added for the local deformable type, and
 * <dir>\<name>.bmp, so a .json path works as the key. ModelName is not stored separately but is
 * read from and written into ModelFullPath.
 */
using HalconDotNet;

namespace DaldaRel.Alogrithms.Halcon
{
    public class HModel
    {
        /// <summary>
        /// Null until CreateModel or a successful file read sets it; Load keeps the previous handle
        /// when the model file is missing.
        /// </summary>
        public HTuple hvModel;
        /// <summary>
        /// Reference image: its size sets the result boxes in the search, and it is written beside
        /// the model as a .bmp.
        /// </summary>
        public HObject hoImage;

        /// <summary>
        /// Source of ModelName; Load and Save(string, ModelType) rewrite it to the actual model
        /// file path.
        /// </summary>
        public string ModelFullPath = "C:\\LB_SmartVisionModel\\ModelName.temp";
        public HFindModelTool.ModelType Type = HFindModelTool.ModelType.各向异形模板;
        /// <summary>
        /// Assigning through ModelName keeps the default path's folder and extension and swaps only
        /// the file name.
        /// </summary>
        public HModel(string modelName = "")
        {

            ModelName = modelName;
        }

        /// <summary>
        /// Loads right away, so this constructor reads the model and image files beside
        /// modelFullPath when they exist.
        /// </summary>
        public HModel(string modelFullPath, HFindModelTool.ModelType modelType, string modelName)
        {
            ModelFullPath = modelFullPath;
            ModelName = modelName;
            Type = modelType;
            switch (modelType)
            {
                case HFindModelTool.ModelType.局部变形模板:
                    Load(ModelFullPath, modelType);
                    break;
                case HFindModelTool.ModelType.各向异形模板:
                default:
                    Load(ModelFullPath, modelType);
                    break;
            }
        }

        /// <summary>
        /// Example: with ModelFullPath a\T.model, reading gives T, and setting X gives a\X.model.
        /// </summary>
        public string ModelName
        {
            get
            {
                return System.IO.Path.GetFileNameWithoutExtension(ModelFullPath);
            }
            set
            {

                string extension = System.IO.Path.GetExtension(ModelFullPath);
                string dir = System.IO.Path.GetDirectoryName(ModelFullPath);
                ModelFullPath = dir + "\\" + value + extension;
            }
        }

        /// <summary>
        /// Both this and Height return 0 when no reference image is loaded, and otherwise query
        /// HALCON on every access.
        /// </summary>
        public HTuple Width
        {
            get
            {
                if (hoImage == null) return 0;
                HOperatorSet.GetImageSize(hoImage, out HTuple width, out HTuple height);
                return width;
            }
        }
        public HTuple Height
        {
            get
            {
                if (hoImage == null) return 0;
                HOperatorSet.GetImageSize(hoImage, out HTuple width, out HTuple height);
                return height;
            }
        }

        public bool Load(string fullPath, HFindModelTool.ModelType modelType)
        {
            try
            {

                if (string.IsNullOrEmpty(fullPath)) return false;
                // The incoming extension is dropped: dir\T\T.json becomes dir\T\T.model before the
                // type suffix.
                string dir = System.IO.Path.GetDirectoryName(fullPath);
                ModelName = System.IO.Path.GetFileNameWithoutExtension(fullPath);
                ModelFullPath = dir + "\\" + ModelName;
                ModelFullPath += ".model";
                // Type is set before any file is read, so a missing file still leaves the
                // requested type in place.
                Type = modelType;
                switch (modelType)
                {
                    case HFindModelTool.ModelType.局部变形模板:
                        // The local-deformable file gets an extra ".dfm", as Save(string, ModelType) writes it.
                        ModelFullPath += ".dfm";
                        // A missing model file is not an error; the method still returns true with
                        // the old handle.
                        if (System.IO.File.Exists(ModelFullPath))
                        {
                            HOperatorSet.ReadDeformableModel(ModelFullPath, out hvModel);
                        }
                        break;
                    case HFindModelTool.ModelType.各向异形模板:
                    default:
                        if (System.IO.File.Exists(ModelFullPath))
                        {
                            HOperatorSet.ReadShapeModel(ModelFullPath, out hvModel);
                        }
                        break;
                }
                // The image name comes from the given path, so the image sits next to the model as
                // <name>.bmp.
                string bmpName = System.IO.Path.GetFileNameWithoutExtension(fullPath);
                string bmpPath = dir + "\\" + bmpName + ".bmp";
                if (System.IO.File.Exists(bmpPath))
                    HOperatorSet.ReadImage(out hoImage, bmpPath);

                return true;
            }
            catch
            {
                // Any read error falls back to the anisotropic type and reports failure.
                Type = HFindModelTool.ModelType.各向异形模板;
                return false;

            }
        }

        /// <summary>
        /// Writes the model to fullPath exactly as given, with no .model or .dfm suffix, using the
        /// current Type; only the name part of ModelFullPath changes.
        /// </summary>
        public bool Save(string fullPath)
        {
            try
            {
                if (string.IsNullOrEmpty(fullPath)) return false;
                string dir = System.IO.Path.GetDirectoryName(fullPath);
                // A failed directory creation is swallowed here; the write that follows then
                // throws and the method returns false.
                if (!System.IO.Directory.Exists(dir))
                {
                    try
                    {
                        System.IO.Directory.CreateDirectory(dir);
                    }
                    catch (System.Exception)
                    {

                    }
                }
                ModelName = System.IO.Path.GetFileNameWithoutExtension(fullPath);
                switch (Type)
                {
                    case HFindModelTool.ModelType.局部变形模板:
                        HOperatorSet.WriteDeformableModel(hvModel, fullPath);
                        break;
                    case HFindModelTool.ModelType.各向异形模板:
                    default:
                        HOperatorSet.WriteShapeModel(hvModel, fullPath);
                        break;
                }
                string bmpName = System.IO.Path.GetFileNameWithoutExtension(fullPath);
                string bmpPath = dir + "\\" + bmpName + ".bmp";
                // The model file is written first, so a failing image write leaves the model on
                // disk and still returns false.
                HOperatorSet.WriteImage(hoImage, "bmp", 0, bmpPath);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes to &lt;dir&gt;\&lt;name&gt;.model (.model.dfm for a local-deformable model), sets Type, and saves the
        /// reference image as &lt;dir&gt;\&lt;name&gt;.bmp.
        /// </summary>
        public bool Save(string fullPath, HFindModelTool.ModelType modelType)
        {
            try
            {
                if (string.IsNullOrEmpty(fullPath)) return false;
                string dir = System.IO.Path.GetDirectoryName(fullPath);
                if (!System.IO.Directory.Exists(dir))
                {
                    try
                    {
                        System.IO.Directory.CreateDirectory(dir);
                    }
                    catch (System.Exception)
                    {

                    }
                }
                // Unlike Save(string), this resets ModelFullPath to the same .model path that Load
                // computes for this name.
                ModelName = System.IO.Path.GetFileNameWithoutExtension(fullPath);
                ModelFullPath = dir + "\\" + ModelName;
                ModelFullPath += ".model";
                Type = modelType;
                switch (modelType)
                {
                    case HFindModelTool.ModelType.局部变形模板:
                        ModelFullPath += ".dfm";
                        HOperatorSet.WriteDeformableModel(hvModel, ModelFullPath);
                        break;
                    case HFindModelTool.ModelType.各向异形模板:
                    default:
                        HOperatorSet.WriteShapeModel(hvModel, ModelFullPath);
                        break;
                }
                string bmpName = System.IO.Path.GetFileNameWithoutExtension(fullPath);
                string bmpPath = dir + "\\" + bmpName + ".bmp";
                HOperatorSet.WriteImage(hoImage, "bmp", 0, bmpPath);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
