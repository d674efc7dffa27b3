namespace ValteMex.NTM.Client.Properties {
    internal partial class Resources
    {
        internal static System.Drawing.Bitmap vendor_2356
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_2356", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_236
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_236", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_2385
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_2385", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_23867
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_23867", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_23916
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_23916", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_24022
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_24022", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_2403
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_2403", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_24198
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_24198", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_2435
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_2435", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_244
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_244", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_24427
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_24427", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_24440
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_24440", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_24575
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_24575", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_24612
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_24612", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_24681
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_24681", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_2478
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_2478", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_24931
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_24931", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_25049
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_25049", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_25053
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_25053", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_25071
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_25071", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_253
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_253", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_254
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_254", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_25461
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_25461", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_255
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_255", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_25506
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_25506", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_2560
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_2560", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_258
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_258", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_25864
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_25864", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_259
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_259", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_2590
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_2590", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_260
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_260", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_2620
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_2620", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_2623
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_2623", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_2634
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_2634", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_26342
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_26342", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_2636
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_2636", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_26543
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_26543", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_2669
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_2669", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_2679
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_2679", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_2684
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_2684", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_26866
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_26866", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_26928
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_26928", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_2717
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_2717", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_2745
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_2745", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_2769
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_2769", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_277
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_277", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_278
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_278", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_279
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_279", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_2805
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_2805", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_28386
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_28386", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_2858
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_2858", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_2863
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_2863", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_289
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_289", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_2890
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_2890", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_2897
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_2897", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_2925
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_2925", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_2935
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_2935", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_29485
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_29485", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_295
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_295", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_2957
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_2957", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_297
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_297", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_2979
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_2979", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_298
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_298", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_29999
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_29999", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_3
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_3", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_300
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_300", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_30065
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_30065", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_304
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_304", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_30650
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_30650", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_307
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_307", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_3076
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_3076", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_30803
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_30803", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_30932
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_30932", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_3097
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_3097", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_30988
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_30988", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_311
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_311", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_314
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_314", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_3147
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_3147", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_3158
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_3158", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_3167
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_3167", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_318
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_318", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_3184
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_3184", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_32
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_32", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_321
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_321", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_3224
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_3224", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_32386
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_32386", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_326
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_326", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_327
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_327", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_32750
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_32750", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_32771
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_32771", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_328
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_328", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_33
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_33", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_33066
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_33066", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_33199
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_33199", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_332
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_332", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_335
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_335", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_3351
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_3351", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_3354
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_3354", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_33642
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_33642", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_3375
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_3375", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_33763
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_33763", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_34
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_34", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_34086
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_34086", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_3417
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_3417", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_343
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_343", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_347
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_347", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_348
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_348", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_351
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_351", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_353
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_353", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_3530
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_3530", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_3576
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_3576", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_3593
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_3593", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_36
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_36", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_3606
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_3606", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_3607
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_3607", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_3646
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_3646", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_3657
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_3657", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_367
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_367", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_368
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_368", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_3697
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_3697", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_370
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_370", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_3701
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_3701", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_3718
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_3718", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_3752
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_3752", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_376
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_376", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_3764
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_3764", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_3808
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_3808", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_3845
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_3845", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_3861
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_3861", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_3873
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_3873", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_388
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_388", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_3898
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_3898", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_390
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_390", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_392
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_392", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_3955
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_3955", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_4
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_4", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_402
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_402", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_4030
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_4030", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_409
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_409", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_4115
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_4115", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_414
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_414", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_42
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_42", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_429
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_429", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_43
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_43", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_430
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_430", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_4321
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_4321", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_4329
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_4329", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_4388
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_4388", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_4413
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_4413", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_4426
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_4426", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_447
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_447", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_448
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_448", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_45
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_45", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_4526
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_4526", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_4528
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_4528", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_4590
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_4590", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_4641
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_4641", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_4684
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_4684", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_476
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_476", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_4779
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_4779", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_480
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_480", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_485
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_485", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_4874
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_4874", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_49
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_49", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_4900
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_4900", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_494
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_494", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_4981
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_4981", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_4998
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_4998", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_5
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_5", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap vendor_5053
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("vendor_5053", resourceCulture);
            }
        }
    }
}
