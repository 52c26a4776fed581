/*
 * Builds a fixed coordinate Fixture from the X, Y, Phi and Name inputs and publishes it in the
 * shared IProcess.dicFixtures table under that name, so other tools can look it up. Run and Load
 * read the inputs the same way: each accepts either a plain double or a list whose first element
 * is used, then replaces any existing entry with the same name. Run also sets Result, Msg and a
 * record entry. Its finally block marks the tool completed on every exit path.
 */
using HalconDotNet;
using System;
using System.Collections.Generic;

namespace DaldaRel.Alogrithms
{
    /// <summary>
    /// 建立一个固定跟随，只起到一个简单创建坐标的作用，根据输入参数在内存中自动创建一个不会消失的 Fixture 供后续工具引用
    /// </summary>
    public class CreateFixtureTool : TAlgorithm
    {
        public CreateFixtureTool() : base()
        {
            strProcessClass = "DaldaRel.Alogrithms.CreateFixtureTool";
            strProcessName = "创建固定跟随";

            // 基础坐标参数
            Params.Inputs.Add("X", 0.0);
            Params.Inputs.Add("Y", 0.0);
            Params.Inputs.Add("Phi", 0.0);
            // Name is the key in the shared fixture table, so two tools with the same Name
            // overwrite each other's entry and the last to run or load wins.
            Params.Inputs.Add("Name", "Fixture1");
        }

        public override bool Run()
        {
            try
            {
                InitRunParams();
                Record = new MsgRecord(null);

                double dX = 0;
                double dY = 0;
                double dPhi = 0;
                string name = string.Empty;

                // For a list only element 0 is used, so X = [12.5, 30.0] gives dX = 12.5. If X is
                // a list but Y or Phi is not, the `as` cast yields null and the indexing throws,
                // which the catch below turns into a failed run.
                if (Params.Inputs["X"] is List<double> && (Params.Inputs["X"] as List<double>).Count > 0)
                {
                    dX = (Params.Inputs["X"] as List<double>)[0];
                    dY = (Params.Inputs["Y"] as List<double>)[0];
                    dPhi = (Params.Inputs["Phi"] as List<double>)[0];
                    name = (string)Params.Inputs["Name"];
                }
                else if (Params.Inputs.ContainsKey("X") && Params.Inputs["X"] is double)
                {
                    dX = (double)Params.Inputs["X"];
                    dY = (double)Params.Inputs["Y"];
                    dPhi = (double)Params.Inputs["Phi"];
                    name = (string)Params.Inputs["Name"];
                }

                // If neither branch matched, the fixture is built at (0, 0, 0) with an empty name.
                Params.Fixture = new Fixture(dX,dY,dPhi, name );

                // This inserts or overwrites: a new name is added and an existing name gets the
                // new fixture, so running again with changed inputs updates what other tools see.
                if (!IProcess.dicFixtures.ContainsKey(name))
                {
                    IProcess.dicFixtures.TryAdd(name, Params.Fixture);
                }
                else if (IProcess.dicFixtures.ContainsKey(name))
                {
                    IProcess.dicFixtures[name] = Params.Fixture;
                }
                    
                if (Params.Fixture == null)
                {
                    Result = false;
                    Msg = $"生成[{name}]错误({dX},{dY},{dPhi})";
                    LB_SmartVisionCommon.AsyncLogHelper.Error(Msg);
                    return Result;
                }
                else
                {
                    Result = true;
                    ((MsgRecord)Record).AddRecord("·", dY, dX, null);
                    return Result;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a bad cast of the inputs, ends as a failed run with a
                // generic message, and the exception details are not logged.
                OutputImage = null;
                Result = false;
                Msg = "运行出现异常";
                LB_SmartVisionCommon.AsyncLogHelper.Error(Msg);
                return Result;
            }
            finally
            {
                if (!Result)
                {
                    OutputImage = null;
                }

                // Set on every exit path, including success, failure and exception, so bCompleted
                // is true after any call of Run.
                bCompleted = true;
            }
        }

        public override bool Save(string filePath = "")
        {
            return base.Save(filePath);
        }

        public override bool Load(string fullPath = "")
        {
            // After the base restores saved parameters, the fixture is rebuilt and registered
            // right away, so it is in the shared table before Run is ever called.
            bool bRet = base.Load(fullPath);
            if (bRet)
            {
                double dX = 0;
                double dY = 0;
                double dPhi = 0;
                string name = string.Empty;

                // 优先兼容可能的 List
                if (Params.Inputs["X"] is List<double> && (Params.Inputs["X"] as List<double>).Count > 0)
                {
                    dX = (Params.Inputs["X"] as List<double>)[0];
                    dY = (Params.Inputs["Y"] as List<double>)[0];
                    dPhi = (Params.Inputs["Phi"] as List<double>)[0];
                    name = (string)Params.Inputs["Name"];
                }
                else if (Params.Inputs.ContainsKey("X") && Params.Inputs["X"] is double)
                {
                    dX = (double)Params.Inputs["X"];
                    dY = (double)Params.Inputs["Y"];
                    dPhi = (double)Params.Inputs["Phi"];
                    name = (string)Params.Inputs["Name"];
                }

                Params.Fixture = new Fixture(dX, dY, dPhi, name);

                if (!IProcess.dicFixtures.ContainsKey(name))
                {
                    IProcess.dicFixtures.TryAdd(name, Params.Fixture);
                }
                else if (IProcess.dicFixtures.ContainsKey(name))
                {
                    IProcess.dicFixtures[name] = Params.Fixture;
                }

                // Returns true whenever the base load succeeded; registering the fixture does not
                // change the result.
                return true;
            }

            return false;
        }
    }
}
