/*
 * Names the barcode reader brands that an IBarcodeReader reports through Brand.
 */
using System.Diagnostics.CodeAnalysis;

namespace DaldaRel.BarcodeReaders
{
    public enum BarcodeReaderBrand
    {
        Huayray,

        Unsupported
    }
}
