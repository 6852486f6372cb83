using System;

public class PowerBase {
}
