<ParserSchema>
  <const name="MAX_SLOTS" value="8"/>
  <enumdef type="eWeather" values="incr">
    <enumval name="SUNNY"/>
    <enumval name="RAIN" value="5"/>
    <enumval name="SNOW"/>
  </enumdef>
  <enumdef type="Demo::eFlags">
    <enumval name="FLAG_A"/>
    <enumval name="FLAG_B"/>
    <enumval name="FLAG_C"/>
  </enumdef>
  <structdef type="Demo::Physics">
    <s32 name="Mass" init="10" min="0" max="MAX_SLOTS*100"/>
    <Vector3 name="Gravity"/>
  </structdef>
  <structdef type="Demo::Config">
    <bool name="Enabled"/>
    <BoolV name="EnabledV"/>
    <BoolVector name="Mask"/>
    <char name="Letter"/>
    <short name="Small"/>
    <s16 name="Signed16"/>
    <s32 name="Signed32" min="-100" max="100"/>
    <s64 name="Signed64"/>
    <u8 name="Byte"/>
    <pad bytes="3"/>
    <u16 name="Word"/>
    <u32 name="DoubleWord"/>
    <u64 name="QuadWord"/>
    <ptrdiff_t name="Offset"/>
    <double name="Precise"/>
    <scalarv name="Scalar"/>
    <Color32 name="Tint"/>
    <enum name="Weather" type="eWeather" init="SUNNY"/>
    <bitset name="Flags" type="fixed" numBits="3" values="Demo::eFlags"/>
    <Vector2 name="Position2"/>
    <Vector3 name="Position3"/>
    <Vector4 name="Position4"/>
    <Vec2V name="Velocity2"/>
    <Vec3V name="Velocity3"/>
    <Vec4V name="Velocity4"/>
    <Matrix34 name="Transform34"/>
    <Matrix44 name="Transform44"/>
    <Mat34V name="TransformV34"/>
    <Mat44V name="TransformV44"/>
    <string name="Parent"/>
    <struct name="Physics" type="Demo::Physics"/>
    <array name="Levels"><u8/></array>
    <map name="Lookup"><struct type="Demo::Physics"/></map>
    <pointer name="Owned" type="Demo::Physics" policy="owner"/>
  </structdef>
</ParserSchema>
