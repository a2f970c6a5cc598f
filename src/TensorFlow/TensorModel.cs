/*
 * Entry point for loading a model and running inference. In the editor, Infer skips native code
 * and immediately raises the guess event with a fixed JSON list of five names and probabilities;
 * on other platforms both calls go to AndroidTensorFlow.
 */
using UnityEngine;


namespace TensorFlow
{   
    public class TensorModel
    {
        public static void loadModel(string model, string classes)
        {
            AndroidTensorFlow.loadModel(model, classes);
        }

        public static void Infer(double[] InferData, int NumberResults)
        {
            string inferData = null;
            // In the editor, InferData and NumberResults are ignored.
            if (Application.isEditor)
            {
                inferData = "[{\"name\": \"frog\", \"prob\":0.80652004},{\"name\": \"barn\", \"prob\":0.14534247},{\"name\": \"envelope\", \"prob\":0.017202225},{\"name\": \"purse\", \"prob\":0.0065575023},{\"name\": \"church\", \"prob\":0.005279312}]";
                GameEvents.SendDrawGuessEvent(inferData);
            }
            else
            {
                AndroidTensorFlow.Infer(InferData, NumberResults);
            }
        }
            
    }

}
