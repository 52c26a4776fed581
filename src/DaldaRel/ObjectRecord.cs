using HalconDotNet;

namespace DaldaRel
{
    /// <summary>
    /// What a step found, for drawing: objects that passed (drawn green) and objects that failed
    /// (drawn red).
    /// </summary>
    public class ObjectRecord : IDisposable
    {
        public HObject RecordObject_OK;
        public HObject RecordObject_NG;

        public ObjectRecord(HObject obj = null)
        {
            HOperatorSet.GenEmptyObj(out RecordObject_OK);
            HOperatorSet.GenEmptyObj(out RecordObject_NG);
            AddRecord(obj);
        }

        public void AddRecord(HObject obj, bool bOK = true)
        {
            if (obj == null || !obj.IsInitialized()) return;
            if (bOK)
            {
                HOperatorSet.ConcatObj(RecordObject_OK, obj, out HObject all);
                RecordObject_OK = all;
            }
            else
            {
                HOperatorSet.ConcatObj(RecordObject_NG, obj, out HObject all);
                RecordObject_NG = all;
            }
        }

        /// <summary>A plain record keeps only the object; MsgRecord also keeps the text at (row, col).</summary>
        public virtual void AddRecord(string msg, HTuple row, HTuple col, HObject obj = null, bool bOK = true)
        {
            AddRecord(obj, bOK);
        }

        /// <summary>
        /// Contours are drawn like other objects; background contours (e.g. segmented regions) and
        /// calculated ones (e.g. an intersection) are drawn with the results that passed.
        /// </summary>
        public void AddXld(HObject xld, bool bOK = true, bool isBackgound = false, bool isCalcul = false)
        {
            AddRecord(xld, bOK || isBackgound || isCalcul);
        }

        /// <summary>Marks every record as failed: the passed objects move to the failed ones.</summary>
        public virtual void ChangeAll2False()
        {
            AddRecord(RecordObject_OK, false);
            HOperatorSet.GenEmptyObj(out RecordObject_OK);
        }

        public virtual void Dispose()
        {
            RecordObject_OK?.Dispose();
            RecordObject_NG?.Dispose();
        }
    }

    /// <summary>
    /// A record that also holds texts, each with its row, column and result (1 passed, 0 failed),
    /// in parallel tuples.
    /// </summary>
    public class MsgRecord : ObjectRecord
    {
        public HTuple Msg = new HTuple();
        public HTuple Row = new HTuple();
        public HTuple Column = new HTuple();
        public HTuple Result = new HTuple();

        public MsgRecord(HObject obj = null) : base(obj) { }

        public override void AddRecord(string msg, HTuple row, HTuple col, HObject obj = null, bool bOK = true)
        {
            Msg = Msg.TupleConcat(msg ?? "");
            Row = Row.TupleConcat(row.D);
            Column = Column.TupleConcat(col.D);
            Result = Result.TupleConcat(bOK ? 1 : 0);
            AddRecord(obj, bOK);
        }

        public override void ChangeAll2False()
        {
            base.ChangeAll2False();
            for (int i = 0; i < Result.Length; i++)
                Result[i] = 0;
        }
    }
}
