using System;

namespace NCrontab
{
    public delegate Exception ExceptionProvider();

    public delegate void ExceptionHandler(Exception e);
}
